/*
 * Holds a setting that cannot be saved; section title, setting name and message are set once by
 * the constructor, and ValidationErrorCollection binds a list of them.
 */
namespace VelriRia.Data
{
	using System.ComponentModel;

	/// <summary>
	/// A setting that cannot be saved, and why.
	/// </summary>
	public class ValidationError
	{
		public ValidationError(string settingSectionTitle, string settingName, string message)
		{
			this.SettingSectionTitle = settingSectionTitle;
			this.SettingName = settingName;
			this.Message = message;
		}

		public string SettingSectionTitle { get; private set; }

		public string SettingName { get; private set; }

		public string Message { get; private set; }
	}

	public class ValidationErrorCollection : BindingList<ValidationError>
	{
	}
}
