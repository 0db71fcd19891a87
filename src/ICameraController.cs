/// <summary>
/// Declares no members, so implementing it adds nothing.
/// </summary>
public interface ICameraController
{
}
