/*
 * Turns a return code from registering employer data into an IntfFeedback. GetFeedback hands the
 * shared static table to BuildFeedBack, which looks the code up. Code 0 yields status 0 with an
 * empty message, codes 1 to 6 yield status 1 with their text, and any other code yields null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetDefinirEmpregador
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Erro no cadastro da razão social." },
            { 2,  "2 - Erro no cadastro do CNPJ/CPF." },
            { 3,  "3 - Erro no cadastro do CEI." },
            { 4,  "4 - Erro no tipo de Identificador de empregador." },
            { 5,  "5 - Erro de conversão." },
            { 6,  "6 - Erro caracteres inválidos na razão social." }
        };

        /// <summary>
        /// fbDictionary must be non-null, because TryGetValue is called on it.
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
