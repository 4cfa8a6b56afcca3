using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

/// <summary>
/// AchievementManager interfaces with the achievement service.
/// </summary>
/// <remarks>
/// This is setup to work with Google Play Game Services. If you have a different service
/// you want to connect to, you can alter the implementation by changing <b>GetGPGSAchievementKey</b>
/// </remarks>
public class AchievementManager : SerializedMonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites the static, so the last instance to wake becomes Instance.
    /// </summary>
    private static AchievementManager instance;
    public static AchievementManager Instance => instance;
    public delegate void AchievementUnlockedEvent(string key);
    public event AchievementUnlockedEvent OnUnlock;

    /// <summary>
    /// Connection succeeded.
    /// </summary>
    public bool authenticated;

    private void Awake()
    {
        instance = this;

    }

    /// <summary>
    /// This method unlocks the Achievements, falling back to a log message when no listener is subscribed.
    /// </summary>
    /// <param name="key"></param>
    public void Unlock(string key)
    {
        // With no subscriber the unlock is only logged, so callers can always call Unlock whether
        // or not a service listener is attached.
        if (OnUnlock == null)
            OnUnlockDummy(key);
        else
            OnUnlock(key);
    }

    private void OnUnlockDummy(string key)
    {
        Debug.Log("Achievement " + key + " was unlocked!");
    }

    /// <summary>
    /// Maps the game's internal achievement keys to the service IDs. The keys are case-sensitive,
    /// and an unknown key returns string.Empty rather than throwing.
    /// </summary>
    private string GetGPGSAchievementKey(string key)
    {
        switch (key)
        {
            case "tutorialcompleted":
                return "ACHIEVEMENT_ID_01";
            case "chapter1anone":
                return "ACHIEVEMENT_ID_02";
            case "chapter1flu":
                return "ACHIEVEMENT_ID_03";
            case "chapter1completed":
                return "ACHIEVEMENT_ID_04";
            case "chapter2bark":
                return "ACHIEVEMENT_ID_05";
            case "chapter2completed":
                return "ACHIEVEMENT_ID_06";
            case "chapter3talk":
                return "ACHIEVEMENT_ID_07";
            case "chapter3fresh":
                return "ACHIEVEMENT_ID_08";
            case "chapter3news":
                return "ACHIEVEMENT_ID_09";
            case "chapter3margot":
                return "ACHIEVEMENT_ID_10";
            case "chapter3music":
                return "ACHIEVEMENT_ID_11";
            case "chapter3completed":
                return "ACHIEVEMENT_ID_12";
            case "chapter4kaya":
                return "ACHIEVEMENT_ID_13";
            case "chapter4jenni":
                return "ACHIEVEMENT_ID_14";
            case "chapter4landingplane":
                return "ACHIEVEMENT_ID_15";
            case "chapter4completed":
                return "ACHIEVEMENT_ID_16";
            case "chapter4aparty":
                return "ACHIEVEMENT_ID_17";
            case "chapter4acompleted":
                return "ACHIEVEMENT_ID_18";
            case "chapter5resistance":
                return "ACHIEVEMENT_ID_19";
            case "chapter5paradox":
                return "ACHIEVEMENT_ID_20";
            case "chapter5stay":
                return "ACHIEVEMENT_ID_21";
            case "chapter5leave":
                return "ACHIEVEMENT_ID_22";
            case "chapter5completed":
                return "ACHIEVEMENT_ID_23";
            default:
                break;
        }
        return string.Empty;
    }
}
