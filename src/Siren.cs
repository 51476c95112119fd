using UnityEngine;

// Child 0 is the model, child 1 the lights. The Siren's own object stays active to be found.
public class Siren : MonoBehaviour
{
    public bool Active { get; private set; }

    public void Spawn()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void Detach()
    {
        SetSirenActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void SetSirenActive(bool on)
    {
        Active = on;
        transform.GetChild(1).gameObject.SetActive(on);
        GetComponent<AudioSource>().enabled = on;
    }
}
