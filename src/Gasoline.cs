using System;
using UnityEngine;

// The car's fuel tank. While enabled, it burns fuel as time passes.
public class Gasoline : MonoBehaviour
{
    public float capacity = 60;
    public float fuel = 60;
    public float consumptionPerSecond = 0.05f;
    public float rewardFuel = 20;

    private void Update()
    {
        fuel = Math.Max(0, fuel - consumptionPerSecond * Time.deltaTime);
    }

    public void FuelReward()
    {
        fuel = Math.Min(capacity, fuel + rewardFuel);
    }

    public void BuyGasoline()
    {
        fuel = capacity;
    }
}
