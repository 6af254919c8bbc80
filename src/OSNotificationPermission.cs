/*
 * Three states of the operating system's notification permission, beginning with NotDetermined.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using EasyMobile;
using GoogleMobileAds.Common;
using UnityEngine.SceneManagement;

public enum OSNotificationPermission
{
	NotDetermined,
	Denied,
	Authorized
}
