// Stands in for the Valbevex web API: starts the in-memory server on 127.0.0.1 at the port of its "Port" setting.
using Valbevex.Api;

await using var server = await ValbevexApiServer.StartAsync(null, args);
Console.WriteLine($"Valbevex API listening on {server.BaseUrl} (Ctrl+C stops it)");
await server.App.WaitForShutdownAsync();
