/*
 * Switches scene lighting between setups through a singleton set in Awake. SetupForGameplay sets
 * the main light's gameplay rotation and color, hides both costume lights, and uses DOTween to
 * fade fog density to 0.014 over one second. SetupForEndGameCostume removes the player's layers
 * from the main light and turns on the end costume light.
 */
using UnityEngine;
using DG.Tweening;

public class LightManager : MonoBehaviour
{
    public static LightManager Instance;

    public LayerMask everything;
    public LayerMask everythingButPlayer;
    public Light mainLight;
    public Light costumeLight;
    public Light costumeLightEnd;

    public Color gameplaylightColor;

    public Vector3 mainLightRotationGameplay;

    void Awake()
    {
        Instance = this;
    }
    public void SetupForGameplay()
    {
        mainLight.cullingMask = everything;
        mainLight.transform.rotation = Quaternion.Euler(mainLightRotationGameplay);
        costumeLight.gameObject.SetActive(false);
        costumeLightEnd.gameObject.SetActive(false);
        mainLight.color = gameplaylightColor;

        DOTween.To(() => RenderSettings.fogDensity, x => RenderSettings.fogDensity = x, 0.014f, 1f);
    }

    public void SetupForEndGameCostume()
    {
        mainLight.cullingMask = everythingButPlayer;
        costumeLightEnd.gameObject.SetActive(true);
    }

}
