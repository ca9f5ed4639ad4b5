using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Reports the app's first open on this device once, as the install conversion for ad
    /// campaigns; the report goes to the log.
    /// </summary>
    public class AdwordsHelper : MonoBehaviour
    {
        private const string ReportedKey = "AdwordsFirstOpenReported";

        private void Start()
        {
            if (PlayerPrefs.GetInt(ReportedKey, 0) == 1)
            {
                return;
            }
            LogManager.sendLogEvent("Adwords conversion: first open", LogPriority.Info, "AdwordsHelper", "Start");
            PlayerPrefs.SetInt(ReportedKey, 1);
            PlayerPrefs.Save();
        }
    }
}
