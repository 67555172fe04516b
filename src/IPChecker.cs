using UnityEngine;

/// <summary>
/// Addresses are compared as arrays of octets parsed from dotted strings.
/// </summary>
public class IPChecker {

    /// <summary>
    /// Determines whether the specified ipAddress lies in one of the ranges of ipList.
    /// </summary>
    /// <returns><c>true</c> if the ipAddress lies in one of the ranges of ipList; otherwise, <c>false</c>.</returns>
    /// <param name="ipList">Ip list.</param>
    /// <param name="ipAddress">Ip address.</param>
    public static bool IsIPOfCountry(TextAsset ipList, string ipAddress) {
        // Ipv6 인터넷 주소 체계는 무시한다.
        if (!ipAddress.Contains("."))
            return true;

        int[] ipNumbers = FromStringToIpNumber(ipAddress);
        // Each line of the asset holds one "start-end" range. Both CRLF and LF line endings are
        // split on.
        string[] ipRanges = ipList.text.Split(new string[] {"\r\n", "\n"}, System.StringSplitOptions.None);
        foreach (string ipRange in ipRanges) {
            string[] ipBeginToEnd = ipRange.Split("-".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, or lines without a dash, give fewer than two parts and are skipped.
            if (ipBeginToEnd.Length < 2)
                continue;
            if (IsIPInRange(ipBeginToEnd[0], ipBeginToEnd[1], ipNumbers))
                return true;
        }
        // No matching line, including an empty list, gives false.
        return false;
    }

    /// <summary>
    /// Determines whether the ip numbers lie in the given range.
    /// </summary>
    /// <returns><c>true</c>, if the ip numbers lie in the range, <c>false</c> otherwise.</returns>
    /// <param name="startIPString">Start IP string.</param>
    /// <param name="endIPString">End IP string.</param>
    /// <param name="ipNumbers">Ip numbers.</param>
    private static bool IsIPInRange(string startIPString, string endIPString, int[] ipNumbers) {
        int[] start = FromStringToIpNumber(startIPString);
        int[] end = FromStringToIpNumber(endIPString);
        bool aboveStart = false;
        bool belowEnd = false;
        for (int i = 0; i < ipNumbers.Length; i++) {
            if (!aboveStart) {
                if (ipNumbers[i] < start[i])
                    return false;
                if (ipNumbers[i] > start[i])
                    aboveStart = true;
            }
            if (!belowEnd) {
                if (ipNumbers[i] > end[i])
                    return false;
                if (ipNumbers[i] < end[i])
                    belowEnd = true;
            }
        }
        return true;
    }

    /// <summary>
    /// Converts the string to ip numbers.
    /// </summary>
    /// <returns>The ip numbers.</returns>
    /// <param name="ipAddress">Ip address.</param>
    private static int[] FromStringToIpNumber(string ipAddress) {
        string[] parts = ipAddress.Split(".".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];
        for (int i = 0; i < result.Length; i++) {
            // int.Parse throws on a non-numeric part, so one malformed line stops the whole check.
            result[i] = int.Parse(parts[i]);
        }
        return result;
    }
}
