using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetIncluirPisEmpregadoListaExclusao
    {
        /// <summary>
        /// Only 0, 2 and 9 are known, so every other code returns null instead of an error.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 2,  "2 - Erro no cadastro do PIS." },
            { 9,  "9 - PIS/CPF nulo ou vazio." }
        };

        /// <summary>
        /// Non-zero known codes give status 1. Callers must check for null on codes other than 0,
        /// 2 and 9.
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 0) ? 0 : 1,
                    Message = message
                });
            }

            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
