/*
 * Holds the shared types of the network layer: strNetData, one queued outgoing message with its
 * payload, delay and queue position, and the enums naming connection states and module commands.
 * WindNet casts an eWindData value to char and sends it as the command byte. Each member's
 * position therefore sets its value on the wire, so inserting, removing or reordering members
 * changes what is sent.
 */
using System.Net.Sockets;
using System.Collections.Concurrent;

namespace ClassWindNet
{
    public class EnumWind
    {
        public EnumWind() { }

        /// <summary>
        /// One outgoing message, queued by WindNet.dataTransfer and sent by TxData. Length always
        /// matches Data, because both set and the Data setter recompute it, and it is the number of
        /// bytes TxData writes.
        /// </summary>
        public class strNetData
        {
            string _data;
            int _delay;
            int _length;
            int _positionInQueue;

            /// <summary>
            /// A fresh instance holds a single zero char with length 1, a 1 ms delay and position
            /// 0.
            /// </summary>
            public strNetData()
            {
                _delay = 1;
                _data = "\0";
                _length = 1;
                _positionInQueue = 0;
            }
            /// <summary>
            /// Data must not be null, since its setter reads Length. wait becomes the pause in
            /// milliseconds after the message is written.
            /// </summary>
            public void set(string tmp, int wait)
            {
                Data = tmp;
                Delay = wait;
                _length = Data.Length;
            }
            public int Delay
            {
                get { return _delay; }
                set { _delay = value; }
            }
            public string Data
            {
                get { return _data; }
                set
                {
                    _data = value;
                    _length = _data.Length;
                }
            }
            /// <summary>
            /// Set by dataTransfer to the queue length right after enqueueing; it is only reported
            /// in TxData's status line.
            /// </summary>
            public int Position
            {
                get { return _positionInQueue; }
                set { _positionInQueue = value; }
            }
            public int Length
            {
                get { return _length; }
            }
        }

        public enum eNetStat
        {
            netTCP_EventConnect,
            netTCP_EventEstablished,
            netTCP_EventClosed,
            netTCP_EventAborted,
            netTCP_EventACK,
            netTCP_EventData
        }

        /// <summary>
        /// Only the numeric value matters to WindNet: E_PARAM_AI is 0, E_PARAM_ALL_SINGLE_PIPE is
        /// 13 and E_CONFIG_THC is 20, and each is sent as the char with that value.
        /// </summary>
        public enum eWindData
        {
            //Parameter Setting
            E_PARAM_AI,
            E_PARAM_TI,
            E_PARAM_AR,
            E_PARAM_TR,
            E_PARAM_AS,
            E_PARAM_TS,
            E_PARAM_AD,
            E_PARAM_TD,
            E_PARAM_STAK,
            E_PARAM_REP,
            E_PARAM_VELMIN,
            E_PARAM_VELMAX,
            E_PARAM_ALL,
            E_PARAM_ALL_SINGLE_PIPE,
            E_PARAM_DYN_MODE_RAMP,
            E_PARAM_DYN_MODE_RAMP_ALL,
            E_PARAM_DYN_MODE_DAMP,
            E_PARAM_DYN_MODE_DAMP_ALL,
            E_PARAM_DYN_ACTIVE,

            //Commands
            E_NOTE_PLAYED,
            E_CONFIG_THC,
            E_CONFIG_ALLNOTESOFF,
            E_CONFIG_MODUS,
            E_CONFIG_NOTESTRICT,
            E_CONFIG_HEXSWMODE,
            E_CONFIG_FIRMWARE,
            E_CONFIG_MIDI_CHN,
            E_CONFIG_FIRST_NOTE,
            E_CONFIG_PLYMODE_PITCH,
            E_CALIB_CHIRP_ACTIVE,
            E_CALIB_REACT_PULSE_ACTIVE, 
            E_CALIB_REACT_PAUSE_ACTIVE,
            E_CALIB_REACT_VALUE,
            E_CALIB_REACT_MODE,
            E_CALIB_INTERACTIVE_ACTIVE,
            E_CALIB_ALL_ACTIVE,
            E_RULES_SERVICE_ACTIVE,
            E_RULES_SERVICE_ROUTE,
            E_RULES_MUTE_AND_SOLO,
            E_RULES_MUTE_AND_SOLO_ACTIVE,

            //Read
            E_RULES_ALL,
            E_RULES_ALL_VALUES,
            E_RULES_ALL_COMMENTS,
            E_RULES_TEACH_REGISTER_NOTE,
            E_RULES_PROJECT_NO,
            E_RULES_ROUTING_VERS,
            E_RULES_MODUL_CHESTNAME,
            E_RULES_HAS_VALID_ROUTINGS,
            E_MODUL_RESET,
            E_FILE_TOUCH_DATE,
            E_FILE_SAVE,
            E_FILE_LOAD,
            E_HEX_SW,
            E_PIPE_NO,
            E_GLOBALALLNOTESOFF
        }
    }
}
