/*
 * Built-in debugger with no menu button that appears only on the options page. It offers a toggle
 * stored in UserPlayerPrefs; when the toggle is on, opening the debug system shows Loading with
 * this component as owner, and closing hides it.
 */
using UnityEngine;

public class TelralixMainDebugOptions : TelralixDebugger
{
	private bool blockInputOnDebug = true;
	private bool isBlocked = false;
	public int LoadingNumber = 0;

	public override bool HasDebuggerButton()
	{
		return false;
	}

	public override string GetName()
	{
		return "Main options";
	}

	public override void Initialize()
	{
		blockInputOnDebug = UserPlayerPrefs.GetBool("TELRALIX_DEBUG_BLOCK_INPUT_ON_DEBUG", true);
	}

	public override bool HasOptions()
	{
		return true;
	}

	public override void ShowOptions()
	{
		var block = Toggle(blockInputOnDebug, "Block input on debug");

		// Writes and saves only when the value changes, not on every GUI pass.
		if(block != blockInputOnDebug)
		{
			blockInputOnDebug = block;
			UserPlayerPrefs.SetBool("TELRALIX_DEBUG_BLOCK_INPUT_ON_DEBUG", blockInputOnDebug);
			UserPlayerPrefs.Save();
		}
	}

	public override void OnDebugSystemOpen()
	{
		if(blockInputOnDebug)
		{
			Loading.Instance.Show(this, LoadingNumber, string.Empty);
			isBlocked = true;
		}
	}

	public override void OnDebugSystemClosed()
	{
		// The check uses isBlocked rather than the option, so turning the option off while open
		// still hides Loading.
		if(isBlocked)
		{
			Loading.Instance.Hide(this);
		}
	}
}
