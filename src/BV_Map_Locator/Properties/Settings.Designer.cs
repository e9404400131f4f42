namespace BV_Map_Locator.Properties {
    using System.Configuration;
    using System.Drawing;

    /// <summary>
    /// The control's user-scoped settings (Settings.settings): map image, maximum speed, graph and TCP state colours,
    /// display unit and the WHOIS server. Save() keeps them per user.
    /// </summary>
    public sealed partial class Settings : ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("nsa_open")]
        public string MAPIMAGE {
            get { return ((string)(this["MAPIMAGE"])); }
            set { this["MAPIMAGE"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("10000000")]
        public long MAXSPEED {
            get { return ((long)(this["MAXSPEED"])); }
            set { this["MAXSPEED"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Lime")]
        public Color RX1 {
            get { return ((Color)(this["RX1"])); }
            set { this["RX1"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("DarkGreen")]
        public Color RX2 {
            get { return ((Color)(this["RX2"])); }
            set { this["RX2"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Red")]
        public Color TX1 {
            get { return ((Color)(this["TX1"])); }
            set { this["TX1"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("DarkRed")]
        public Color TX2 {
            get { return ((Color)(this["TX2"])); }
            set { this["TX2"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("White")]
        public Color TCP_DEFAULT {
            get { return ((Color)(this["TCP_DEFAULT"])); }
            set { this["TCP_DEFAULT"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Lime")]
        public Color TCP_ESTAB {
            get { return ((Color)(this["TCP_ESTAB"])); }
            set { this["TCP_ESTAB"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Orange")]
        public Color TCP_CLOSE_WAIT {
            get { return ((Color)(this["TCP_CLOSE_WAIT"])); }
            set { this["TCP_CLOSE_WAIT"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Yellow")]
        public Color TCP_SYN_SENT {
            get { return ((Color)(this["TCP_SYN_SENT"])); }
            set { this["TCP_SYN_SENT"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Gray")]
        public Color TCP_TIME_WAIT {
            get { return ((Color)(this["TCP_TIME_WAIT"])); }
            set { this["TCP_TIME_WAIT"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("DeepSkyBlue")]
        public Color TCP_LISTEN {
            get { return ((Color)(this["TCP_LISTEN"])); }
            set { this["TCP_LISTEN"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Magenta")]
        public Color TCP_LAST_ACK {
            get { return ((Color)(this["TCP_LAST_ACK"])); }
            set { this["TCP_LAST_ACK"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Pink")]
        public Color TCP_FIN_WAIT_1 {
            get { return ((Color)(this["TCP_FIN_WAIT_1"])); }
            set { this["TCP_FIN_WAIT_1"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Violet")]
        public Color TCP_FIN_WAIT_2 {
            get { return ((Color)(this["TCP_FIN_WAIT_2"])); }
            set { this["TCP_FIN_WAIT_2"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Cyan")]
        public Color TCP_ACK {
            get { return ((Color)(this["TCP_ACK"])); }
            set { this["TCP_ACK"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Gold")]
        public Color TCP_SYN_RECEIVED {
            get { return ((Color)(this["TCP_SYN_RECEIVED"])); }
            set { this["TCP_SYN_RECEIVED"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Tomato")]
        public Color TCP_CLOSING {
            get { return ((Color)(this["TCP_CLOSING"])); }
            set { this["TCP_CLOSING"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("MB")]
        public string DISPLAYBYTES {
            get { return ((string)(this["DISPLAYBYTES"])); }
            set { this["DISPLAYBYTES"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool VISSTART {
            get { return ((bool)(this["VISSTART"])); }
            set { this["VISSTART"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("whois.arin.net")]
        public string WHOISSERVER {
            get { return ((string)(this["WHOISSERVER"])); }
            set { this["WHOISSERVER"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("43")]
        public int WHOISPORT {
            get { return ((int)(this["WHOISPORT"])); }
            set { this["WHOISPORT"] = value; }
        }
    }
}
