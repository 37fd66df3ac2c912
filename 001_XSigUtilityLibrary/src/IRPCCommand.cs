/// <summary>
/// Supplies the JSON-RPC method name that QSYSClient.Send puts in each request.
/// </summary>
public interface IRPCCommand
{
    string Method { get; }
}
