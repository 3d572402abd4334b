using Backend.Host;

// The one back end: every handler of Central, Insights, Lucid and SessionCounter behind POST /{service}/{Area}/{Name}.
var app = BackendHost.Build(args);
app.Run();

public partial class Program
{
}
