// O log4net lê a seção "log4net" do App.config do serviço; a primeira chamada ao log4net vem
// desta biblioteca (AbstractRepManager), por isso o atributo fica aqui.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
