using UnityEngine;

/// <summary>
/// The siren that can be put on the car: child 0 is its model, child 1 its lights, and the
/// AudioSource beside it its sound. Its own object stays active, so that it can be found.
/// </summary>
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
        if (on)
        {
            GetComponent<AudioSource>().Play();
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
    }
}
