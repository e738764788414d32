// log4net reads its configuration (the log4net section of RENRAREN.exe.config) when the first
// logger is made.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
