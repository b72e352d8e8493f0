/// <summary>
/// Permissions the game asks for; each name is the Android constant after "android.permission.".
/// </summary>
public enum AndroidPermission
{
    READ_EXTERNAL_STORAGE,
    WRITE_EXTERNAL_STORAGE,
    READ_PHONE_STATE
}
