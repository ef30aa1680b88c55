namespace Solrelio
{
	/// <summary>
	/// The "message" layer (DialogManager.message): title, message and one button that closes the
	/// dialog and answers index 0.
	/// </summary>
	public class DialogRendererMessage : DialogRendererSelect
	{
		public override void show(DialogParamAbstact p)
		{
			titleLabel.text = p.title;
			messageLabel.text = p.message;

			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				hide();
				if (p.onClick != null) p.onClick(new DialogCallback() { index = 0 });
			});
			isActive = true;
			gameObject.SetActive(true);
		}
	}
}
