/*
 * Pairs a camera's integer id with its name in a small, mutable data holder.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using System.Net.Sockets;
using System.Timers;

namespace VideoOcxDLL
{
    class CameraNode
    {
        public int id            ;
        public string sName;
        /// <summary>
        /// Stores both arguments as given, without checking either.
        /// </summary>
        public CameraNode(int id, string sName)
        {
            this.id = id;
            this.sName = sName;
        }
    }
}
