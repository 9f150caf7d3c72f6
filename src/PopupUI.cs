/*
 * Gives one access point for the weapon and unlock popups. The static methods reach the single
 * PopupUI through SingletonUI and forward to the child popup it holds. Start hides both popups so
 * they appear only when opened.
 */
using UnityEngine;
using System;
using AFramework;
using AFramework.UI;

public class PopupUI : SingletonUI<PopupUI>
{
    [SerializeField]
    private WeaponPopup _WeaponPopup;
    [SerializeField]
    private UnlockPopup _UnlockPopup;

    // Use this for initialization
    void Start()
    {
        _WeaponPopup.gameObject.SetActive(false);
        _UnlockPopup.gameObject.SetActive(false);
    }

    public static void OpenWeaponPopup()
    {
        instance._WeaponPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The sprite overload shows a still image, while the int overload below shows a pooled bullet
    /// of that type instead.
    /// </summary>
    public static void OpenUnlockPopup(string _description, Sprite _sprite, Action _callback)
    {
        instance._UnlockPopup.Open(_description, _sprite, _callback);
    }

    public static void OpenUnlockPopup(string _description, int _bulletType, Action _callback)
    {
        instance._UnlockPopup.Open(_description, _bulletType, _callback);
    }
}
