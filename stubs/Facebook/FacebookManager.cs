// Stand-in for the game's Facebook login wrapper FacebookManager around an outside sign-in service: login signs in one local player.
using System;

public class FacebookManager
{
	static FacebookManager _instance;

	public static FacebookManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new FacebookManager();
			return _instance;
		}
	}

	public bool facebookEnabled = false;

	public event Action OnComplete;

	public void HandleFacebookLogin()
	{
		facebookEnabled = true;
		if (OnComplete != null)
			OnComplete();
	}

	public void HandleFacebookLogout()
	{
		facebookEnabled = false;
		if (OnComplete != null)
			OnComplete();
	}
}
