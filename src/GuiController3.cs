using UnityEngine;

/// <summary>
/// The driving scene's buttons and dialogs that GameController3 shows.
/// </summary>
public class GuiController3 : MonoBehaviour
{
    public Transform btnGears;
    public Transform cameraTPSFreeHelp;
    public GameObject noConnectionDialog;
    public GameObject noVideoDialog;
    public GameObject refuelWithCansDialog;
    public GameObject sirenBtn;
}
