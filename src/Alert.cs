/*
 * Shows an Android message dialog with an OK button. The returned AsyncSubject emits once and
 * completes when the dialog's action fires.
 */
using UniRx;

public static class Alert
{
	public static IObservable<Unit> Show(string title,string message)
	{
		var close = new AsyncSubject<Unit>();
		AndroidMessage dialog = AndroidMessage.Create(title, message, "OK");

		dialog.ActionComplete += delegate(AndroidDialogResult x) {
			close.OnNext(Unit.Default);
			close.OnCompleted();
		};

		return close;
	}
}
