// Stand-in for the R2S backend: starts the server on the address in appsettings.json (127.0.0.1 only).
using R2S.Server.Hosting;

ServerApp.Build(args).Run();
