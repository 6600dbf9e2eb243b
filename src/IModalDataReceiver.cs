/// <summary>
/// Lets a modal receive a payload of type TData through one SetData call.
/// </summary>
public interface IModalDataReceiver<TData>
{
	void SetData(TData data);
}
