/******************
 * Infantry Axe *
 ******************/
public class InfantryAxe : FigureScript
{
	//-----------------------
	// constructor & methods
	//-----------------------
	public override void Initialize(RoleVO vo)
	{
		// Runs the base setup first, then lowers the hurt frame from the default 5 to 3.
		base.Initialize(vo);

		this._hurtFrame = 3;
	}
}
