/*
 * Groups nested enums for module commands, parameter and rule field indices, and module size
 * limits. network derives from this class, so code inside it can name these enums without
 * qualification.
 */
namespace WindladenGUI.LOGIC
{
    public class windladeEnums
    {
            public windladeEnums()
        {}
        public enum ECOMMAND
        {
            //Einzeln
            E_CPARAMETER=0,
            E_CDYNAMIC,
            E_CRULES,
            //Struct
            E_CMODUS,

            //GlobalCommands
            E_CCONFIGRST,
            /// <summary>
            /// Numbering continues across the group comments, so E_CCONFIGRST is 4 and E_CONFIGSAVE
            /// is 5. Inserting or moving a member shifts every later value.
            /// </summary>
            E_CONFIGSAVE,
            E_CTONONOFF,
            E_CFIRMWARE,
            E_CBOARDNAME,
            E_CTRAPADDRESS,
            E_CCONNECTED,
            E_CPIPENO,
            E_CNOTESTRICTCNT,
            E_CALLNOTESOFF,
            E_CTHC,
            E_CDISBALEDYN,
            E_CDISABLEROUTINGS,
            E_CCALIBTONVAL,
            E_CCALIBMODE,
            E_CCALIBCHIRP,
            E_CGUIHP,
            E_CGUIVEL,
            E_CGUIPIPE,
            E_CGUIFASTDATA,
            E_CSERVICEROUTE,
            E_CHEXSWMODE,
            E_CMIDICHN,
            E_CFIRSTNOTE,
            E_CCHIRP_AUTOMODE,
            E_CCHIRPPOINT,
            E_CPLYMODE,
            E_CPROJECTNUMBER,
            E_CROUTINGVERSION,
            E_CCHESTNAME,
            E_CSINGLEMODUS,
            E_CHASVALIDROUTING,
        };

        public enum EPARAMETER //0x0011 Header= UCMR_GET + ADDR_ATTACKE_TIME + p->pipeNr
        {
            /// <summary>
            /// E_AI through E_THC take the values 0 to 14 in declaration order.
            /// </summary>
            E_AI = 0,
            E_TI,
            E_AR,
            E_TR,
            E_AS,
            E_TS,
            E_AD,
            E_TD,
            E_STAKKATO,
            E_REPETITION,
            E_VELOMIN,
            E_VELOMAX,
            E_PERKAMPLITUDE,
            E_CALIBRATIO,
            E_THC,
        };
        public enum ERULES
        {
            E_RSTOPPORT = 0,
            E_RSTOPCHN,
            E_RSTOPNOTE,
            E_RRECVPORT,
            E_RRECVCHN,
            E_RSTARTNOTE,
            E_RENDNOTE,
            E_RBANKSTART,
            E_RBANKEND,
            E_RFIRST,
            E_RTRANS,
            E_RPLYMODE,
            E_RTHC,
            E_COMMENT,
            /// <summary>
            /// The explicit 14 equals the implicit next value after E_COMMENT (13), so the sequence
            /// has no gap.
            /// </summary>
            E_RISSET = 14,
        };
        public enum EWINDMODUL
        {
            /// <summary>
            /// These members hold counts, not positions, and must be cast to be used:
            /// (int)E_WNROFPIPES is 96.
            /// </summary>
            E_WNROFPIPES = 96,
            E_WNROFBANKS = 8,
            E_NROFRULES = 64,
        };
    }
}
