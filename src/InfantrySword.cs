/******************
 * Infantry Sword *
 ******************/
public class InfantrySword : FigureScript
{
	//-----------------------
	// constructor & methods
	//-----------------------
	public override void Initialize(RoleVO vo)
	{
		base.Initialize(vo);

		// Sets hurt frame 2 instead of the FigureScript default of 5, after the base setup.
		this._hurtFrame = 2;
	}
}
