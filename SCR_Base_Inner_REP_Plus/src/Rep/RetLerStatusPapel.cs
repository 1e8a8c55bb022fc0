using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetLerStatusPapel
    {
        /// <summary>
        /// Paper-status codes reported by the clock. Keys 8 and 9 are absent, so they get no
        /// feedback.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0, "SEM_PAPEL" },
            { 1, "NAO_INSTALADA" },
            { 2, "ABERTA" },
            { 3, "PAPEL_ENROSCADO" },
            { 4, "276" },
            { 5, "757" },
            { 6, "1.618" },
            { 7, "4.349" },
            { 10, "COM_PAPEL" },
        };

        /// <summary>
        /// Looks up a device return code in the given table. Codes absent from the table yield
        /// null, so callers must handle a null feedback. Status is the code itself.
        /// </summary>
        public static IntfFeedback BuildFeedback(int ret, Dictionary<int, string> fbDictionary)
        {
            if (fbDictionary.TryGetValue(ret, out var retorno))
            {
                return new IntfFeedback
                {
                    Status = ret,
                    Message = retorno
                };
            }
            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedback(ret, feedbackDictionary);
        }
    }
}
