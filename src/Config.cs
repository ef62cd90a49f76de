/*
 * Holds compile-time constants: an app id, the package name, a time value and two scene-hierarchy
 * paths under "UI Root/Camera".
 */
using UnityEngine;

public class Config
{
    public const string appid = "YOUR_APP_ID";
    public const string package = "com.cydetra.game";
    public const int time = 5;
    public const string LOGIN = "UI Root/Camera/g1";
    public const string MessBox = "UI Root/Camera/g6";
}
