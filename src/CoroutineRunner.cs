/// <summary>
/// The object that R.Coroutine runs coroutines on.
/// </summary>
public class CoroutineRunner : SingletonMono<CoroutineRunner>
{
}
