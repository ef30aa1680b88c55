using System;
using UnityEngine;

/// <summary>Opens the device's mail app on a message to the support address.</summary>
public class SendMail
{
	const string ADDRESS = "support@example.com";

	static SendMail instance;

	public static SendMail Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SendMail();
			}
			return instance;
		}
	}

	public void claim(string subject)
	{
		Application.OpenURL("mailto:" + ADDRESS + "?subject=" + Uri.EscapeDataString(subject));
	}
}
