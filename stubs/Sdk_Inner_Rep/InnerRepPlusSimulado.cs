// STAND-IN: parte comum das duas classes da SDK (InnerRepPlusSDK e InnerRepPlus_V5), sobre o
// mesmo relógio simulado. Não é a SDK do fabricante.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sdk_Inner_Rep
{
    /// <summary>
    /// Membros que o serviço chama nas duas classes da SDK. Cada instância fala com o relógio do IP
    /// passado a DefinirParametrosComunicacao; as listas e o item selecionado são da instância.
    /// </summary>
    public abstract class InnerRepPlusSimulado
    {
        public enum RetSolicitarRegistroNSREnum { OK = 0, EquipamentoOcupado = 1 }

        public enum RetLerStatusColetaEnum { Solicitada = 1 }

        public enum RetLerResultadoColetaEnum { ResultadoLido = 1, UltimoResultadoLido = 2, NsrNaoExiste = 3, Falha = 4 }

        /// <summary>
        /// Retorno de LerResultado: 0 lido, 1 falha da SDK, a partir de 2 falha do relógio.
        /// </summary>
        public enum ResultadoLeitura { Sucesso = 0, FalhaSdk = 1, FalhaRelogio = 2 }

        /// <summary>
        /// Um item de lista: a chave (PIS ou CPF), seus dados (cadastro ou templates) e o status
        /// que o envio deu a ele.
        /// </summary>
        protected class ItemLista
        {
            public string Chave;
            public string[] Dados;
            public int Status;
        }

        internal RelogioSimulado relogio = new RelogioSimulado("");
        protected string cpfResponsavel;
        protected string chaveComunicacao;
        protected int modeloRede;
        protected int portaRepIniciaConexao;
        protected int tempoRepIniciaConexao;

        protected List<ItemLista> listaEmpregados = new List<ItemLista>();
        private int enviados;
        protected List<ItemLista> listaBio = new List<ItemLista>();
        protected ItemLista selecionado;

        private string[] afd = new string[0];
        private string registro;

        public int DefinirParametrosComunicacao(string cpfResponsavel, string enderecoIP, string chaveComunicacao)
        {
            this.cpfResponsavel = cpfResponsavel;
            this.chaveComunicacao = chaveComunicacao;
            relogio = new RelogioSimulado(enderecoIP);
            return 0;
        }

        public void DefinirPortaComunicacao(int porta)
        {
            relogio.Porta = porta;
        }

        public int DefinirModeloRede(int modelo)
        {
            modeloRede = modelo;
            return 0;
        }

        public void DefinirRepIniciaConexao(int porta, int tempo)
        {
            portaRepIniciaConexao = porta;
            tempoRepIniciaConexao = tempo;
        }

        #region Lista de empregados (inclusão e exclusão)
        protected int IncluirNaLista(string chave, params string[] dados)
        {
            listaEmpregados.Add(new ItemLista { Chave = RelogioSimulado.Chave(chave), Dados = dados });
            return 0;
        }

        /// <summary>
        /// Grava cada item: status 0 novo, 1 alterado, 3 igual ao que o relógio tem, 5 quando o
        /// relógio não tem empregador (e nada é gravado).
        /// </summary>
        protected int EnviarListaInclusao()
        {
            enviados = 0;
            if (!relogio.Responde)
                return 1;

            var funcionarios = relogio.Ler(RelogioSimulado.Funcionarios);
            bool semEmpregador = relogio.Linhas(RelogioSimulado.Empregador).Length == 0;
            foreach (ItemLista item in listaEmpregados)
            {
                if (semEmpregador)
                    item.Status = 5;
                else if (!funcionarios.TryGetValue(item.Chave, out string[] atual))
                    item.Status = 0;
                else
                    item.Status = atual.SequenceEqual(item.Dados) ? 3 : 1;

                if (!semEmpregador)
                    funcionarios[item.Chave] = item.Dados;
            }
            relogio.Gravar(RelogioSimulado.Funcionarios, funcionarios);
            enviados = listaEmpregados.Count;
            return 0;
        }

        /// <summary>
        /// Remove cada chave: status 0 quando removida, statusAusente quando o relógio não a tem.
        /// </summary>
        protected int EnviarListaExclusao(int statusAusente)
        {
            enviados = 0;
            if (!relogio.Responde)
                return 1;

            var funcionarios = relogio.Ler(RelogioSimulado.Funcionarios);
            foreach (ItemLista item in listaEmpregados)
                item.Status = funcionarios.Remove(item.Chave) ? 0 : statusAusente;
            relogio.Gravar(RelogioSimulado.Funcionarios, funcionarios);
            enviados = listaEmpregados.Count;
            return 0;
        }

        /// <summary>
        /// Quantos itens o último envio entregou ao relógio.
        /// </summary>
        public int LerQuantidade()
        {
            return enviados;
        }

        public int LerResultado(int indice)
        {
            selecionado = listaEmpregados[indice];
            return (int)ResultadoLeitura.Sucesso;
        }

        public int LerStatus()
        {
            return selecionado.Status;
        }
        #endregion

        #region Coleta de registros (AFD)
        public int SolicitarRegistroNsr(int nsr)
        {
            if (!relogio.Responde)
                return (int)RetSolicitarRegistroNSREnum.EquipamentoOcupado;

            afd = relogio.Linhas(RelogioSimulado.Afd);
            registro = afd.FirstOrDefault(linha => Nsr(linha) == nsr);
            return (int)RetSolicitarRegistroNSREnum.OK;
        }

        /// <summary>
        /// 2 quando o NSR está na memória, 3 quando é o último, 4 quando não está.
        /// </summary>
        public int LerStatusColeta()
        {
            return registro == null ? 4 : (registro == afd.Last() ? 3 : 2);
        }

        public int LerResultadoColeta()
        {
            if (registro == null)
                return (int)RetLerResultadoColetaEnum.NsrNaoExiste;
            return (int)(registro == afd.Last() ? RetLerResultadoColetaEnum.UltimoResultadoLido : RetLerResultadoColetaEnum.ResultadoLido);
        }

        public string LerRegistroLinha()
        {
            return registro;
        }

        public string LerNumUltimoNsr()
        {
            return afd.Length > 0 ? Nsr(afd.Last()).ToString() : "0";
        }

        public void FinalizarLeitura()
        {
            afd = new string[0];
            registro = null;
        }

        private static long Nsr(string linha)
        {
            return long.TryParse(linha.Substring(0, Math.Min(9, linha.Length)), out long nsr) ? nsr : -1;
        }
        #endregion

        public int EnviarRelogioComIncremento(int horas)
        {
            if (!relogio.Responde)
                return 1;

            relogio.GravarValores(RelogioSimulado.Relogio, ("dataHora", DateTime.Now.AddHours(horas).ToString("yyyy-MM-dd HH:mm:ss")));
            return 0;
        }

        #region Lista de biometrias
        public void InicializarListaBio()
        {
            listaBio.Clear();
        }

        protected int IncluirNaListaBio(string chave, params string[] templates)
        {
            listaBio.Add(new ItemLista { Chave = RelogioSimulado.Chave(chave), Dados = templates });
            return 0;
        }

        public int LerQtdeListaBio()
        {
            return listaBio.Count;
        }

        public int LerPosicaoListaBio(int posicao)
        {
            if (posicao < 0 || posicao >= listaBio.Count)
                return 1;

            selecionado = listaBio[posicao];
            return 0;
        }

        public int LerResultadoBiometria()
        {
            return selecionado.Status;
        }

        public string LerTemplate()
        {
            return selecionado.Dados.Length > 0 ? selecionado.Dados[0] : "";
        }

        public string LerTemplate2()
        {
            return selecionado.Dados.Length > 1 ? selecionado.Dados[1] : "";
        }

        /// <summary>
        /// Guarda os templates de cada chave da lista (até dois); resultado 1 por item.
        /// </summary>
        protected int EnviarListaBio()
        {
            if (!relogio.Responde)
                return 1;

            var digitais = relogio.Ler(RelogioSimulado.Digitais);
            foreach (ItemLista item in listaBio)
            {
                digitais[item.Chave] = item.Dados.Take(2).ToArray();
                item.Status = 1;
            }
            relogio.Gravar(RelogioSimulado.Digitais, digitais);
            return 0;
        }

        /// <summary>
        /// Remove as digitais de cada chave da lista: 1 quando removidas, 5 quando a chave não tinha.
        /// </summary>
        public int EnviarListaBioExclusao()
        {
            if (!relogio.Responde)
                return 1;

            var digitais = relogio.Ler(RelogioSimulado.Digitais);
            foreach (ItemLista item in listaBio)
                item.Status = digitais.Remove(item.Chave) ? 1 : 5;
            relogio.Gravar(RelogioSimulado.Digitais, digitais);
            return 0;
        }

        /// <summary>
        /// A lista passa a ter as chaves que têm digitais no relógio.
        /// </summary>
        protected int SolicitarListaBio()
        {
            if (!relogio.Responde)
                return 1;

            listaBio = relogio.Ler(RelogioSimulado.Digitais).Keys.Select(chave => new ItemLista { Chave = chave, Dados = new string[0] }).ToList();
            return 0;
        }

        /// <summary>
        /// Carrega os templates que o relógio tem para as chaves da lista.
        /// </summary>
        public int SolicitarTemplatesListaBio()
        {
            if (!relogio.Responde)
                return 1;

            var digitais = relogio.Ler(RelogioSimulado.Digitais);
            foreach (ItemLista item in listaBio)
                item.Dados = digitais.TryGetValue(item.Chave, out string[] templates) ? templates : new string[0];
            return 0;
        }
        #endregion
    }
}
