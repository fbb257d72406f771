// Stand-in for the POS host: fills the host context, loads the plug-in as the host does, and
// disposes it when a line is entered or standard input ends.
// Usage: dotnet run --project stubs/Host -- <terminal name> <restaurant name> <department code>
using System;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;

PluginContext.Log = new ConsoleLog();
PluginContext.Operations = new Operations(
    Guid.NewGuid(), new Terminal(Guid.NewGuid(), args[0]), new Restaurant(args[1], args[2]));
var plugin = new Plugin.EntryPoint();
Console.ReadLine();
plugin.Dispose();

class ConsoleLog : ILog
{
    public void Info(string message) => Console.WriteLine($"INFO {message}");
    public void Warn(string message) => Console.WriteLine($"WARN {message}");
    public void Error(string message) => Console.WriteLine($"ERROR {message}");
    public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message}\n{exception}");
}

record Terminal(Guid Id, string Name) : ITerminal;

record Restaurant(string Name, string DepartmentCode) : IRestaurant;

record Operations(Guid HostAgentId, ITerminal Terminal, IRestaurant Restaurant) : IOperationService
{
    public Guid GetHostAgentId() => HostAgentId;
    public ITerminal GetHostTerminal() => Terminal;
    public IRestaurant GetHostRestaurant() => Restaurant;
}
