// Stand-in for the product's web API server (the real server is not part of this code).
// A plain ASP.NET Core program: records are kept in memory, seeded from seed.json, and every
// answer is computed from them. Start: dotnet run --project stubs/server -- --urls http://127.0.0.1:5000
// and point the client's server setting at http://127.0.0.1:5000/api.
// Options: --seed <path to a seed JSON file> (default: seed.json beside the program);
// --files <folder of the files downloaded by name> (default: files beside the program).
using PeldeRel.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var seedPath = app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var filesPath = app.Configuration["files"] ?? Path.Combine(AppContext.BaseDirectory, "files");
var api = new Api(new Store(seedPath), filesPath);

app.Map("/{**path}", api.Handle);
app.Run();
