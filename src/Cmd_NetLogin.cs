/*
 * Command whose nState the login scene reads when the command reaches it.
 */
using UnityEngine;

namespace HotFix
{
    public class Cmd_NetLogin : HotFixBaseCommandData
    {
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_NetLogin;
        }
        public int nState = 0;
    }
}
