// Stand-in for the Realistic Car Controller asset: camera, car controller and settings, called members only.
using System;
using System.Collections;
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public enum CameraMode
    {
        TPS, FPS, ORBIT
    }

    public Transform playerCar;
    public CameraMode cameraMode;

    public void ChangeCamera()
    {
        cameraMode = (CameraMode)(((int)cameraMode + 1) % Enum.GetValues(typeof(CameraMode)).Length);
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public enum IndicatorsOn
    {
        Off, Left, Right, All
    }

    public bool useDamage = true;
    public IndicatorsOn indicatorsOn;
    public bool highBeamHeadLightsOn;
    public int currentGear;
    // 1 forward, -1 in reverse; reverse keeps gear 0.
    public int direction = 1;

    public IEnumerator ChangingGear(int gear)
    {
        yield return new WaitForSeconds(0.2f);
        direction = gear == -1 ? -1 : 1;
        currentGear = Math.Max(gear, 0);
    }
}

public class RCC_Settings : ScriptableObject
{
    public static RCC_Settings Instance => Resources.Load<RCC_Settings>("RCC_Settings");

    public bool autoReverse = true;
    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}
