/*
 * Serializable record describing one localization: its file, language code, version, display name
 * and language-change prompt. Every field defaults to an empty string rather than null.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationInfo
{
	public string fileName;
	public string languageCode;
	public string version;
	public string name;
	public string changeLanguageQuestion;

	public LocalizationInfo()
	{
		this.fileName = String.Empty;
		this.languageCode = String.Empty;
		this.version = String.Empty;
		this.name = String.Empty;
		this.changeLanguageQuestion = String.Empty;
	}
}
