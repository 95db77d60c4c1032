/*
 * Removes a finished particle effect. Each enable starts a poll every 0.5 seconds that checks
 * whether the particle system, or any of its child systems, is still alive. When none are alive,
 * it destroys the object or, with OnlyDeactivate, just deactivates it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }
    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    GameObject.Destroy(gameObject);
                }

                break;
            }
        }
    }
}
