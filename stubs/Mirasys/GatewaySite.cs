// Stand-in for a Mirasys gateway (a server that commands cameras, not rebuilt here): it runs in
// process, reads its site from site.xml beside this assembly, and its camera nodes keep the
// cameras' state for every connection.
using System;
using System.IO;
using System.Xml;
using Mirasys.Clients.Gateway.SDK.Recorder;

namespace Mirasys
{
    public static class GatewaySite
    {
        public static readonly string Address, User, Password;
        public static readonly int Port;
        public static readonly SiteNode Profile;

        static GatewaySite()
        {
            XmlDocument doc = new XmlDocument();
            // CodeBase is where the assembly was loaded from, also when a test runner shadow-copies it.
            doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(GatewaySite).Assembly.CodeBase).LocalPath), "site.xml"));
            XmlElement site = doc.DocumentElement;
            Address = site.GetAttribute("address");
            Port = int.Parse(site.GetAttribute("port"));
            User = site.GetAttribute("user");
            Password = site.GetAttribute("password");
            Profile = (SiteNode)Load(site);
        }

        static ProfileNode Load(XmlElement e)
        {
            string name = e.GetAttribute("name");
            if (e.Name == "camera")
                return new CameraNode(name);
            if (e.Name == "ptzcamera")
            {
                PtzCameraNode ptz = new PtzCameraNode(name);
                foreach (XmlElement p in e.SelectNodes("preset"))
                    ptz.AddPreset(p.InnerText, double.Parse(p.GetAttribute("pan")), double.Parse(p.GetAttribute("tilt")), int.Parse(p.GetAttribute("zoom")));
                return ptz;
            }
            SiteNode node = new SiteNode(name);
            foreach (XmlElement child in e.SelectNodes("layer|camera|ptzcamera"))
                node.Children.Add(Load(child));
            return node;
        }
    }
}
