/*
 * Base MonoBehaviour that caches its UIComponents on the first Initialize call and then runs the
 * InitComponent hook; later calls return early. It also greys images through a shader material and
 * mirrors them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustormComponent : MonoBehaviour
{
	protected UIComponents uiComponents;

	public virtual void Initialize()
	{
		if (this.uiComponents != null)
		{
			return;
		}
		this.uiComponents = base.GetComponent<UIComponents>();
		this.InitComponent();
	}

	protected virtual void InitComponent()
	{
	}

	public virtual void GreyImage(Image image)
	{
		image.material = new Material(Shader.Find("UI/ImageGrey"));
	}

	public virtual void UnGreyImage(Image image)
	{
		image.material = null;
	}

	protected void FlipImage(Image image)
	{
		if (image == null)
		{
			return;
		}
		Vector3 localScale = image.transform.localScale;
		// The x scale is forced negative rather than negated, so calling this twice still leaves
		// the image flipped.
		image.transform.localScale = new Vector3(-Mathf.Abs(localScale.x), localScale.y, localScale.z);
	}
}
