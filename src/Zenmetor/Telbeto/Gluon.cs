namespace zenmetor.Telbeto
{
	/// <summary>
	/// The API's other name. GluonImpl derives from it, and Gluon.Instance is Telbeto.Instance, so
	/// both names reach the one GluonImpl.
	/// </summary>
	abstract public class Gluon : Telbeto
	{
	}
}
