// Stand-in for the car-controller library: the truck's engine state and torques, and the camera's player car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool engineRunning;
    public float engineTorque;
    public float brakeTorque;
}

public class RCC_Camera : MonoBehaviour
{
    public GameObject playerCar;
    public void SetPlayerCar(GameObject car) { playerCar = car; }
}
