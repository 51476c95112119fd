/*
 * Holds six public references, two Transforms and four GameObjects, with no behaviour of its own.
 */
using UnityEngine;

public class GuiController3 : MonoBehaviour
{
    public Transform btnGears;
    public Transform cameraTPSFreeHelp;
    public GameObject noConnectionDialog;
    public GameObject noVideoDialog;
    public GameObject refuelWithCansDialog;
    public GameObject sirenBtn;
}
