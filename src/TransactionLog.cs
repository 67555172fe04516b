/*
 * Keeps two append-only text logs, gold and screw, in memory and saves each through PlayerData
 * after every append. StartLogging must run after Awake sets the instance: it reloads both logs
 * from storage and asks PHPHandler to commit when the gold log is longer than 20 characters.
 */
using UnityEngine;

public class TransactionLog : MonoBehaviour
{

    private static TransactionLog staticScript;
    private string allTransactionLog = string.Empty;
    private string allScrewTransactionLog = string.Empty;

    public static string AllGoldTransactionLog { get { return staticScript.allTransactionLog; } }
    public static string AllScrewTransactionLog { get { return staticScript.allScrewTransactionLog; } }


    void Awake()
    {
        staticScript = this;
    }

    public static void StartLogging()
    {
        staticScript.allTransactionLog = PlayerData.GetTransactionLog();
        staticScript.allScrewTransactionLog = PlayerData.GetScrewTransactionLog();

        // Only the gold log's length triggers a commit.
        if (staticScript.allTransactionLog.Length > 20)
        {
            PHPHandler.CommitTransactionActivities();
        }
    }

    public static void AddAction(TransactionAction newAction, int parameter)
    {
        // An action X with parameter 50 appends "|X,50".
        staticScript.allTransactionLog += "|" + newAction.ToString() + "," + parameter;
        PlayerData.SaveTransactionLog(staticScript.allTransactionLog);
    }
    public static void AddAction(TransactionAction newAction, int[] paremeters)
    {
        // Parameters [1, 2] append "|X,1,2", and an empty array appends just "|X".
        staticScript.allTransactionLog += "|" + newAction.ToString();
        for (int i = 0; i < paremeters.Length; i++)
        {
            staticScript.allTransactionLog += "," + paremeters[i];
        }
        PlayerData.SaveTransactionLog(staticScript.allTransactionLog);
    }
    public static void AddScrewAction(TransactionAction newAction, int parameter)
    {
        staticScript.allScrewTransactionLog += "|" + newAction.ToString() + "," + parameter;
        PlayerData.SaveScrewTransactionLog(staticScript.allScrewTransactionLog);
    }
    public static void AddScrewAction(TransactionAction newAction, int[] paremeters)
    {
        staticScript.allScrewTransactionLog += "|" + newAction.ToString();
        for (int i = 0; i < paremeters.Length; i++)
        {
            staticScript.allScrewTransactionLog += "," + paremeters[i];
        }
        PlayerData.SaveScrewTransactionLog(staticScript.allScrewTransactionLog);
    }
}
