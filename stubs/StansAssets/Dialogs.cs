// Stand-in for Stan's Assets' native dialogs (AndroidMessage, IOSMessage, AndroidRateUsPopUp): a dialog stays open
// in NativeDialog.Open until a test or the host answers it with Answer(result).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, CLOSED, RATED, REMIND, DECLINED }

public abstract class NativeDialog
{
	public static readonly List<NativeDialog> Open = new List<NativeDialog>();
	public static NativeDialog Last { get { return Open.Count > 0 ? Open[Open.Count - 1] : null; } }

	static NativeDialog() { Engine.Restarted += Open.Clear; }

	public string title, message;
	public string[] buttons;

	protected void Present(string title, string message, params string[] buttons)
	{
		this.title = title; this.message = message; this.buttons = buttons;
		Debug.Log(GetType().Name + ": \"" + title + "\" " + message + " [" + string.Join(" | ", buttons) + "]");
		Open.Add(this);
	}

	// Closes the dialog as the user would, with the given result.
	public void Answer(AndroidDialogResult result)
	{
		if (!Open.Remove(this)) return;
		Debug.Log(GetType().Name + ": \"" + title + "\" answered " + result);
		Fire(result);
	}

	protected abstract void Fire(AndroidDialogResult result);
}

public class AndroidMessage : NativeDialog
{
	public event Action<AndroidDialogResult> ActionComplete;
	public event Action OnComplete;

	public static AndroidMessage Create(string title, string message) { return Create(title, message, "Ok"); }
	public static AndroidMessage Create(string title, string message, string ok)
	{
		var dialog = new AndroidMessage();
		dialog.Present(title, message, ok);
		return dialog;
	}

	protected override void Fire(AndroidDialogResult result)
	{
		if (ActionComplete != null) ActionComplete(result);
		if (OnComplete != null) OnComplete();
	}
}

public class IOSMessage : NativeDialog
{
	public event Action OnComplete;

	public static IOSMessage Create(string title, string message)
	{
		var dialog = new IOSMessage();
		dialog.Present(title, message, "Ok");
		return dialog;
	}

	protected override void Fire(AndroidDialogResult result) { if (OnComplete != null) OnComplete(); }
}

public class AndroidRateUsPopUp : NativeDialog
{
	public event Action<AndroidDialogResult> ActionComplete;
	public string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
	{
		var dialog = new AndroidRateUsPopUp { url = url };
		dialog.Present(title, message, yes, later, no);
		return dialog;
	}

	protected override void Fire(AndroidDialogResult result)
	{
		// RATED only logs the url here. The library's rate popup opens it so the user can rate the
		// app.
		if (result == AndroidDialogResult.RATED) Debug.Log("AndroidRateUsPopUp: opens " + url);
		if (ActionComplete != null) ActionComplete(result);
	}
}
