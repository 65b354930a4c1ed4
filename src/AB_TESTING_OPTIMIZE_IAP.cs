/// <summary>
/// Which register/VIP screen the user is shown, from the Firebase Remote Config key
/// "RegisterABOptimizeIAP" ("default", "Register_Op_1" to "Register_Op_3", in this order).
/// </summary>
public enum AB_TESTING_OPTIMIZE_IAP
{
    UI_OLD,
    UI_CHANGE_TOP_IMAGE,
    UI_NOTICE,
    UI_QUIT
}
