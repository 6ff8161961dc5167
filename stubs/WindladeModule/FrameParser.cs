// Stand-in for the wind-chest control module: frame layouts. Frames carry no length, so each one
// ends where its code's layout says (see the README).
using System;
using System.Text;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindladeModule
{
    public static class FrameParser
    {
        /// <summary>Pipe parameter indices in the order of the single-pipe text: Ai Ar As Ad, Ti Tr Ts Td, Stak Repi VelMin VelMax Ramp Damp.</summary>
        static readonly int[] Pairs = { 0, 2, 4, 6 };
        static readonly int[] Times = { 1, 3, 5, 7 };
        static readonly int[] Singles = { 8, 9, 10, 11, ModuleState.Ramp, ModuleState.Damp };

        /// <summary>Writes with these codes carry text; everything else is the number form.</summary>
        public static bool IsText(char code, char direction)
        {
            if (direction != 'W')
                return false;
            switch ((Code)code)
            {
                case Code.E_PARAM_ALL_SINGLE_PIPE:
                case Code.E_CONFIG_THC:
                case Code.E_RULES_SERVICE_ROUTE:
                case Code.E_RULES_ALL:
                case Code.E_RULES_PROJECT_NO:
                case Code.E_RULES_ROUTING_VERS:
                case Code.E_RULES_MODUL_CHESTNAME:
                case Code.E_FILE_TOUCH_DATE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Length of the frame that starts at start: 0 while it is incomplete, -1 when no frame
        /// starts there.
        /// </summary>
        public static int Length(string text, int start, int featureLevel)
        {
            if (start >= text.Length)
                return 0;
            char direction = text[start];
            if (direction != 'R' && direction != 'W')
                return -1;
            if (start + 1 >= text.Length)
                return 0;
            char code = text[start + 1];
            if (code > (char)Code.E_GLOBALALLNOTESOFF)
                return -1;
            if (IsText(code, direction))
            {
                switch ((Code)code)
                {
                    case Code.E_PARAM_ALL_SINGLE_PIPE:
                        return Fixed(text, start, featureLevel >= 1 ? 25 : 21);
                    case Code.E_CONFIG_THC:
                        return Fixed(text, start, 11);
                    case Code.E_FILE_TOUCH_DATE:
                        return Numeric(text, start, start + 2, 5);
                    default:
                        int end = text.IndexOf('\0', start + 2);
                        return end < 0 ? 0 : end - start + 1;
                }
            }
            return start + 2 >= text.Length ? 0 : Numeric(text, start, start + 3, 2);
        }

        static int Fixed(string text, int start, int length)
        {
            return text.Length - start >= length ? length : 0;
        }

        /// <summary>Digits, '-' and ';' from 'from' on; complete with that many ';' and four digits after the last.</summary>
        static int Numeric(string text, int start, int from, int separators)
        {
            int i = from;
            while (i < text.Length && (char.IsDigit(text[i]) || text[i] == ';' || text[i] == '-'))
                i++;
            string[] parts = text.Substring(from, i - from).Split(';');
            if (parts.Length == separators + 1 && parts[separators].TrimStart('-').Length >= 4)
                return i - start;
            return i == text.Length ? 0 : -1;
        }

        public static int NextStart(string text, int from)
        {
            while (from < text.Length && text[from] != 'R' && text[from] != 'W')
                from++;
            return from;
        }

        public static Write Numbers(string frame)
        {
            string[] parts = frame.Substring(3).Split(';');
            return new Write { Pipe = frame[2], A = int.Parse(parts[0]), B = int.Parse(parts[1]), C = int.Parse(parts[2]) };
        }

        /// <summary>The single-pipe layout of ModulViewModel.singlePipeParamToString.</summary>
        public static string PipeText(int pipe, int[] p, bool extended)
        {
            StringBuilder text = new StringBuilder();
            text.Append((char)pipe);
            foreach (int i in Pairs)
                text.Append((char)(p[i] / 256)).Append((char)(p[i] & 0xFF));
            foreach (int i in Times)
            {
                if (extended)
                    text.Append((char)(p[i] / 256));
                text.Append((char)(extended ? p[i] & 0xFF : p[i]));
            }
            foreach (int i in Singles)
                text.Append((char)p[i]);
            return text.ToString();
        }

        public static void ReadPipeText(string text, int[][] pipes, bool extended)
        {
            int pipe = text[0];
            if (pipe >= pipes.Length)
                return;
            int[] p = pipes[pipe];
            int at = 1;
            foreach (int i in Pairs)
            {
                p[i] = text[at] * 256 + text[at + 1];
                at += 2;
            }
            foreach (int i in Times)
            {
                p[i] = extended ? text[at] * 256 + text[at + 1] : text[at];
                at += extended ? 2 : 1;
            }
            foreach (int i in Singles)
                p[i] = text[at++];
        }

        /// <summary>One log line: direction, code name and the payload with control characters escaped.</summary>
        public static string Describe(string frame)
        {
            StringBuilder line = new StringBuilder();
            line.Append(frame[0]).Append(' ').Append(frame.Length > 1 ? ((Code)frame[1]).ToString() : "?").Append(' ');
            for (int i = 2; i < frame.Length; i++)
            {
                char c = frame[i];
                if (c < ' ' || c > '~')
                    line.Append("\\x").Append(((int)c).ToString("X2"));
                else
                    line.Append(c);
            }
            return line.ToString();
        }
    }
}
