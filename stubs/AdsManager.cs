// Stand-in for the ad networks' manager, an ad service that is not rebuilt here: each call the
// scripts make prints one line "ad: <call>" and shows nothing.
using System;
using System.Runtime.CompilerServices;

public class AdsManager {
	public static AdsManager Instance = new AdsManager ();

	void Ad ([CallerMemberName] string call = "") {
		Console.WriteLine ("ad: " + call);
	}
	public void Nativealargedestroy () { Ad (); }
	public void NativeaSmalldestroy () { Ad (); }
	public void nativeadddestroy () { Ad (); }
	public void nativeaddsmall () { Ad (); }
	public void ShowUnityAdmobStartapp () { Ad (); }
	public void ShowHeyzappAmobStartapp () { Ad (); }
	public void ShowUnityHeyzappapplovinStartappadmob () { Ad (); }
	public void ShowAppLovin () { Ad (); }
	public void ShowApplovinStartapp () { Ad (); }
	public void ShowInterstitial () { Ad (); }
}
