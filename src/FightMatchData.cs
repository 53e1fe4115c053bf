/*
 * Static parameters of the current match, shared by the whole process and held as strings that
 * start empty. Clear resets all six to empty.
 */
using UnityEngine;

public class FightMatchData  {
    public static string type = string.Empty;
    public static string confId = string.Empty;
    public static string iscup = string.Empty;
    public static string round = string.Empty;
    public static string urlToJump = string.Empty;
    public static string idex = string.Empty;
    public static void Clear()
    {
        type = string.Empty;
        confId = string.Empty;
        iscup = string.Empty;
        round = string.Empty;
        urlToJump = string.Empty;
        idex = string.Empty;
    }
}
