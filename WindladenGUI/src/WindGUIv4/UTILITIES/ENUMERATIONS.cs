namespace WindGUIv4.UTILITIES
{
    public enum ECALIBCHIRP
    {
        /// <summary>
        /// Members are numbered from zero upward, so E_CHIRP_CTRL is 1 and E_CHIRP_PLAY is 2;
        /// inserting a member shifts later values.
        /// </summary>
        E_CHIRP_GET = 0x00,
        E_CHIRP_CTRL,
        E_CHIRP_PLAY
    }
    public enum ECALIBTON
    {
        E_CALIBTONPAUSE = 0x00,
        /// <summary>
        /// Value 1 is skipped on purpose by the explicit assignment; E_CALIBTONREPI is 2, not 1.
        /// </summary>
        E_CALIBTONREPI = 0x02
    }
    public enum EDYNAMIC
    {
        E_DINLINEAR,
        E_DINQUADRATIC,
        E_DINDELAY,
        E_DOUTLINEAR,
        E_DOUTQUADRATIC,
        E_DOUTDELAY,
        E_DINOWN,
        E_DOUTOWN
    }
    /// <summary>
    /// enum-values for highest byte in getstatus - values
    /// </summary>
    public enum EGUIHEXSTATUS
    {
        ModeDEFAULT = 0X00,
        Mode4 = 0x04,
        Mode5 = 0x05,
        Mode6 = 0x06,
        Mode7 = 0x07,
        Mode8 = 0x08,
        /// <summary>
        /// Unknown is 0x09, one past Mode8; values 0x01 to 0x03 have no member.
        /// </summary>
        Unknown = 0x09
    }
    public enum ELANGUAGES
    {
        E_GERMAN,
        E_ENGLISH
    }
    public enum EMODUS
    {
        E_MSTANDARD,    // Instrument - Modus
        E_MDYNAMIC,     // Verschiebung der KeyHes - Kurven auf Controllerseite
        E_MVELOCITY,    // unterhalb VelocityCurve - Kurven zu voller Geschwindigkeit
        E_MPERKUSSIV,   // kurze Hüllkurven - passen auf schnelle Rückstellmechaniken
        E_MSTATIC,      // Control Ein / Manueller Ausschalter
        E_MDYNAMIC2     // Hovern als Ruhelage - Ausgangspunkt
    }
    public enum ERESETALLNOTESOFF
    {
        /// <summary>
        /// ACTIVE is 0 and INACTIVE is 1, so default(ERESETALLNOTESOFF) is ACTIVE.
        /// </summary>
        ACTIVE,
        INACTIVE
    }
    public enum ESOLOMUTE
    {
        E_MUTE,
        E_SOLO,
        E_DEACTIVE
    }
}
