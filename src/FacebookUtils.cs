/*
 * Wraps JSON responses decoded by MiniJSON and builds picture paths, keeping no state between
 * calls. The Deserialize methods turn a raw response string into a dictionary or a top-level list.
 * The Get methods then take one element of such a list, which must be a Dictionary<string,
 * object>, and read nested keys from it. Missing optional keys mostly fall back to an empty
 * collection, 0 or an empty string.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FacebookUtils
{
    /// <summary>
    /// Builds a relative path in which each non-null option adds "&amp;name=value", and any options
    /// present are appended after "?g". Example: ID "42" with width 100 and type "large" gives
    /// "/42/picture?g&amp;width=100&amp;type=large", while no options leave "/42/picture".
    /// </summary>
    public static string GetPictureURL(string facebookID, int? width = null ,int? height = null , string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string q = width != null ? "&width=" + width.ToString() : string.Empty;	
        q += height != null ? "&height=" + height.ToString() : string.Empty; 	
        q += type != null ? "&type=" + type : string.Empty;	
        if (q != string.Empty) {
            url += ("?g" + q);	
        }
        return url;
    }
    public static Dictionary<string, string> DeserializeJSONProfile (string response)
    {
        var responseObject = Json.Deserialize (response) as Dictionary<string, object>;
        object nameH;
        var dict = new Dictionary<string, string> ();
 
        // Only first_name is copied, so a response without it yields an empty dictionary.
        if(responseObject.TryGetValue("first_name", out nameH))
        {
                dict["first_name"] = (string)nameH;
        }

        return dict;
    }
    public static List<object> DeserializeJSONFriends (string response) {
        var responseObject = Json.Deserialize (response) as Dictionary<string, object>;
        object friendsH;
        var fList = new List<object>();
 
        // The friend list sits under friends.data, and a response with no friends key returns an
        // empty list.
        if (responseObject.TryGetValue ("friends", out friendsH))
        {
            fList = (List<object>) (((Dictionary<string, object>)friendsH)["data"]);
        }
 
        return fList;
    }

    public static List<object> DeserializeJSONScores (string response)
    {
        var responseObject = Json.Deserialize (response) as Dictionary<string, object>;
        object scoresh;
        var scoresList = new List<object> ();
 
        // Scores come from the top-level data list, which is empty if that key is absent.
        if (responseObject.TryGetValue ("data", out scoresh))
        {
            scoresList = (List<object>)scoresh;
        }
 
        return scoresList;
    }

    public static object GetObjectFromEntry (object obj, string key)
    {
        // The dictionary indexer throws KeyNotFoundException when key is absent.
        var entry = (Dictionary<string, object>)(obj);
        return entry[key];
    }

    public static string GetUsernameFromEntry (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        // Name and id live in a nested profile_id dictionary inside the score entry.
        var user = (Dictionary<string, object>)(entry["profile_id"]);
        return (string)(user["name"]);
    }

    public static string GetIDFromEntry (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        var user = (Dictionary<string, object>)(entry["profile_id"]);
        return (string)(user["id"]);
    }

    public static int GetHighscoreFromEntry (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        var graph = (Dictionary<string, object>)(entry["data"]);
    
        object highscoreh;
        // Convert.ToInt32 accepts both numbers and numeric strings, and a missing highscorepoint
        // gives 0.
        if (graph.TryGetValue ("highscorepoint", out highscoreh)) 
        {
            return System.Convert.ToInt32 (highscoreh);
        }
     
        return 0;
    }

    // Receive request
    public static int GetRequestCodeFromEntryRequest (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        object part2;
        if (entry.TryGetValue ("data", out part2))
        {
            // The data value is itself JSON text, so it is parsed a second time. Action_Code is
            // stored as a string and converted to an int, giving 0 when data or the code is
            // missing.
            var CarObject = Json.Deserialize(part2.ToString()) as Dictionary<string, object>;
            if(CarObject.ContainsKey("Action_Code"))
                return System.Convert.ToInt32((string)CarObject["Action_Code"]);
        }
        return 0;
    }

    public static string GetHostNameFromEntryRequest (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        object part2;
        if (entry.TryGetValue ("data", out part2))
        {
            // Uses the same second parse as above, with an empty string meaning no host.
            var CarObject = Json.Deserialize(part2.ToString()) as Dictionary<string, object>;
            if(CarObject.ContainsKey("Host_Name"))
                return (string)CarObject["Host_Name"];
        }
        return string.Empty;
    }

    public static string GetNameFromEntryFriend (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        return (string)(entry["name"]);
    }

    public static string GetIDFromEntryFriend (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        Debug.Log(entry["uid"].ToString());
        // The uid goes through ToString, so a numeric ID becomes its digit text.
        return (entry["uid"].ToString());
    }

    public static string GetIDFromEntryHighscorePermap (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);
        Debug.Log(entry["id"].ToString());
        return (entry["id"].ToString());
    }

    public static int GetPointFromEntryHighscorePerMap (object obj)
    {
        var entry = (Dictionary<string, object>)(obj);

        object part1H;
        if (entry.TryGetValue ("data", out part1H))
        {
            var part1 = (Dictionary<string, object>)part1H;
            int highscorepoint = 0;
            // The point is parsed from its text form, so a non-numeric value or a missing data
            // entry gives 0.
            if(int.TryParse(part1["highscorepoint"].ToString(), out highscorepoint))
                return highscorepoint;
        }

        return 0;
    }
}
