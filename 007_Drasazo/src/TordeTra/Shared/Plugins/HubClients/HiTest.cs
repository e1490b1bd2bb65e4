/*
 * A MessagePack object carrying one greeting string at key 0.
 */
using MessagePack;

namespace TordeTra.Shared.Plugins.HubClients
{
    [MessagePackObject]
    public class HiTest
    {
        [Key(0)]
        public string HiMsg { get; set; }

        public HiTest(string msg)
        {
            HiMsg = msg;
        }
    }
}
