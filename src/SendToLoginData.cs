/*
 * JSON bodies for the login scene's HTTP chain. LitJson maps property names directly to JSON keys,
 * so these names must match the server's fields. SendToLoginData goes to login, SendToLoginData1
 * to the zone-group list, and SendToLoginData2 to zone select. RecivezoneGroup is the parsed
 * zone-group reply.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Proto.HotFix;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace HotFix
{
    public class SendToLoginData
    {
        public string appkey { get; set; }

        public string deviceId { get; set; }

        public string deviceType { get; set; }
    }


    public class SendToLoginData1
    {
        public string appkey { get; set; }
    }


    public class SendToLoginData2
    {
        public string appkey { get; set; }

        /// <summary>
        /// Filled from the first entry of the zone-group reply.
        /// </summary>
        public int zoneGroupId { get; set; }
    }

    public class SubRecivezoneGroup
    {
        public int zoneGroupId { get; set; }

        public string zoneName { get; set; }

        public int status { get; set; }
    }

    public class RecivezoneGroup
    {
        public int code { get; set; }

        /// <summary>
        /// The login scene reads element 0 and hands the whole list to the UI.
        /// </summary>
        public List<SubRecivezoneGroup> data { get; set; }

        public string message { get; set; }
    }
}
