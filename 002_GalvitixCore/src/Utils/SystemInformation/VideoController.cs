/*
 * An immutable record of a video adapter: name, video mode description, adapter RAM and current
 * refresh rate. The values are set once by the constructor and exposed read-only. The
 * parameterless constructor leaves the strings null and the numbers 0.
 */
namespace Galvitix.Core.Utils.SystemInformation
{
    internal class VideoController
    {
        readonly int m_adapterRam;
        readonly int m_currentRefreshRate;
        readonly string m_name;
        readonly string m_videoModeDescription;

        public VideoController()
        {

        }

        public VideoController(string name, string videoModeDescription, int adapterRam, int currentRefreshRate)
        {
            m_name = name;
            m_videoModeDescription = videoModeDescription;
            m_adapterRam = adapterRam;
            m_currentRefreshRate = currentRefreshRate;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }
        public string VideoModeDescription
        {
            get
            {
                return m_videoModeDescription;
            }
        }
        public int AdapterRam
        {
            get { return m_adapterRam; }
        }
        public int CurrentRefreshRate
        {
            get { return m_currentRefreshRate; }
        }
    }
}
