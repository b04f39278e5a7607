// Stand-in for the Mirasys client SDK's profile nodes (see GatewaySite.cs). A PTZ camera node also
// holds the gateway's state of that camera, so every channel on it sees the same camera.
using System;
using System.Collections.Generic;

namespace Mirasys.Clients.Gateway.SDK.Recorder
{
    public enum NodeType { SITE = 0, CAMERA = 1, PTZ_CAMERA = 2 }

    public class ProfileNode
    {
        public string Name { get; }
        public NodeType NodeType { get; }
        public IList<ProfileNode> Children { get; } = new List<ProfileNode>();
        public bool HasChildren => Children.Count > 0;

        internal ProfileNode(string name, NodeType nodeType)
        {
            Name = name;
            NodeType = nodeType;
        }
    }

    public class SiteNode : ProfileNode
    {
        internal SiteNode(string name) : base(name, NodeType.SITE) { }
    }

    public class CameraNode : ProfileNode
    {
        internal CameraNode(string name) : this(name, NodeType.CAMERA) { }
        internal CameraNode(string name, NodeType nodeType) : base(name, nodeType) { }
    }

    public class PtzCameraNode : CameraNode
    {
        readonly Dictionary<string, double[]> m_presetPositions = new Dictionary<string, double[]>();
        double m_pan, m_tilt, m_panStep, m_tiltStep; // degrees, and degrees a second while moving
        int m_zoom = 1, m_focus;
        DateTime m_since = DateTime.UtcNow;

        public IList<string> Presets { get; } = new List<string>();
        public string CurrentPreset { get; private set; }
        public double Pan { get { lock (this) { Advance(); return m_pan; } } }
        public double Tilt { get { lock (this) { Advance(); return m_tilt; } } }
        public int Zoom { get { lock (this) return m_zoom; } }
        public int Focus { get { lock (this) return m_focus; } }

        internal PtzCameraNode(string name) : base(name, NodeType.PTZ_CAMERA) { }

        internal void AddPreset(string name, double pan, double tilt, int zoom)
        {
            Presets.Add(name);
            m_presetPositions[name] = new double[] { pan, tilt, zoom };
        }

        // Turns at these rates until the next Move; leaving the preset's place ends the preset.
        internal void Move(double panStep, double tiltStep)
        {
            lock (this)
            {
                Advance();
                m_panStep = panStep;
                m_tiltStep = tiltStep;
                if (panStep != 0 || tiltStep != 0)
                    CurrentPreset = null;
            }
        }

        internal void Step(int zoom, int focus)
        {
            lock (this)
            {
                m_zoom += zoom;
                m_focus += focus;
            }
        }

        internal void GoTo(string preset)
        {
            lock (this)
            {
                double[] position = m_presetPositions[preset];
                Move(0, 0);
                m_pan = position[0];
                m_tilt = position[1];
                m_zoom = (int)position[2];
                CurrentPreset = preset;
            }
        }

        void Advance()
        {
            DateTime now = DateTime.UtcNow;
            double seconds = (now - m_since).TotalSeconds;
            m_pan += m_panStep * seconds;
            m_tilt += m_tiltStep * seconds;
            m_since = now;
        }
    }
}
