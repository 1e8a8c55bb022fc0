// STAND-IN: relógio simulado para a SDK Sdk_Inner_Rep. Não é a SDK do fabricante e não fala com
// nenhum equipamento; um relógio é a pasta reps/<IP>/ ao lado do programa.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sdk_Inner_Rep
{
    /// <summary>
    /// Um relógio simulado: a pasta reps/&lt;IP&gt;/ sob a pasta base do programa. Quem monta o
    /// relógio escreve rep.txt (chave=valor) e afd.txt (um registro por linha); o que o relógio
    /// recebe fica em arquivos texto na mesma pasta, lidos de novo nas chamadas seguintes.
    /// </summary>
    internal class RelogioSimulado
    {
        public const string Rep = "rep.txt";
        public const string Afd = "afd.txt";
        public const string Empregador = "empregador.txt";
        public const string Funcionarios = "funcionarios.txt";
        public const string Digitais = "digitais.txt";
        public const string Senhas = "senhas.txt";
        public const string HorarioVerao = "horarioVerao.txt";
        public const string Relogio = "relogio.txt";

        private readonly string pasta;

        /// <summary>
        /// A porta que a SDK definiu para falar com o relógio.
        /// </summary>
        public int Porta;

        public RelogioSimulado(string enderecoIP)
        {
            pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reps", enderecoIP ?? "");
        }

        /// <summary>
        /// Um relógio cuja pasta não existe não responde; com "porta" no rep.txt, só responde
        /// nessa porta.
        /// </summary>
        public bool Responde => !string.IsNullOrEmpty(Path.GetFileName(pasta)) && Directory.Exists(pasta)
            && (Valor(Rep, "porta") == "" || Valor(Rep, "porta") == Porta.ToString());

        /// <summary>
        /// As chaves (PIS, CPF) são números: zeros à esquerda não contam.
        /// </summary>
        public static string Chave(string numero)
        {
            return (numero ?? "").Trim().TrimStart('0');
        }

        public string[] Linhas(string arquivo)
        {
            string caminho = Path.Combine(pasta, arquivo);
            return File.Exists(caminho) ? File.ReadAllLines(caminho).Where(l => l.Trim().Length > 0).ToArray() : new string[0];
        }

        /// <summary>
        /// Lê um arquivo de linhas "chave|campo|campo..." (ou "chave=valor").
        /// </summary>
        public Dictionary<string, string[]> Ler(string arquivo, char separador = '|')
        {
            var tabela = new Dictionary<string, string[]>();
            foreach (string linha in Linhas(arquivo))
            {
                string[] campos = linha.Split(new[] { separador }, separador == '=' ? 2 : int.MaxValue);
                tabela[campos[0].Trim()] = campos.Skip(1).ToArray();
            }
            return tabela;
        }

        public void Gravar(string arquivo, Dictionary<string, string[]> tabela, char separador = '|')
        {
            File.WriteAllLines(Path.Combine(pasta, arquivo),
                tabela.Select(kv => kv.Key + separador + string.Join(separador.ToString(), kv.Value)));
        }

        public string Valor(string arquivo, string chave)
        {
            return Ler(arquivo, '=').TryGetValue(chave, out string[] valor) && valor.Length > 0 ? valor[0].Trim() : "";
        }

        public void GravarValores(string arquivo, params (string chave, string valor)[] valores)
        {
            Gravar(arquivo, valores.ToDictionary(v => v.chave, v => new[] { v.valor ?? "" }), '=');
        }
    }
}
