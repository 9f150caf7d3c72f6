// Stand-ins for three plug-ins: PrimitivePlus (the shape names of its generated meshes), XftWeapon
// (a weapon trail switched on and off), and ZALDATO.GalriTraUtils (the ad network's bridge, which
// prints what it is asked to show and shows nothing more).
using System;
using UnityEngine;

namespace PrimitivePlus
{
	public enum PrimitivePlusType
	{
		Cube,
		Plane
	}
}

namespace XftWeapon
{
	public class XWeaponTrail : MonoBehaviour
	{
		public void Activate() { gameObject.SetActive(true); }
		public void Deactivate() { gameObject.SetActive(false); }
	}
}

namespace ZALDATO
{
	public class GalriTraUtils : MonoBehaviour
	{
		public static GalriTraUtils THIS;

		void Awake() { THIS = this; }

		public void CallShowVideoReward(int id) { Console.WriteLine("ad: rewarded video " + id); }

		public void ShowAdsInterstitial() { Console.WriteLine("ad: interstitial"); }
	}
}
