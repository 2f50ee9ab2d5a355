/*
 * Plain data for server info: two decimal versions, AfVersionText and an IsCalvefenServer flag.
 */
using ObviTec.UI.Models;
using ObviTec.Data.Models;

namespace ObviTec.UI.Models
{
    public class ServerInfo
    {
        public decimal CalvefenBridgeVersion { get; set; }
        public decimal AfVersion { get; set; }
        public string AfVersionText { get; set; }
        public bool IsCalvefenServer { get; set; }
    }
}
