/// <summary>Keys of the plain settings saved through SaveWrapper.</summary>
public static class KeyDefine
{
	public const string SOUND_ON = "SOUND_ON";
	public const string VIBRATION_ON = "VIBRATION_ON";
	public const string SELECTED_LANG = "SELECTED_LANG";
	public const string IS_AGREED_POLICY = "IS_AGREED_POLICY";
}
