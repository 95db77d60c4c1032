// Stand-in for the maker's remote support service: it only logs the version it was started with.
using UnityEngine;

namespace SupportServices
{
    public class Services : MonoBehaviour
    {
        public void StartService(object caller, string version)
        {
            Debug.Log("Support service started for " + caller + " version " + version);
        }
    }
}
