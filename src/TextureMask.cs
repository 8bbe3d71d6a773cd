/*
 * Gives the Image's material two vectors that map the sprite's area inside a packed atlas back to
 * the sprite's own 0..1 space. Awake applies them to the Image on the same object; SetImage or the
 * static method can apply them again after the sprite changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Image))]
public class TextureMask : MonoBehaviour {
    private void Awake() {
        var img = GetComponent<Image>();
        if(img != null) {
            SetImage(img);
        }
	}

    public void SetImage(Image _img) {
        AtlasGetOriginalUV(_img);
    }

	public static void AtlasGetOriginalUV(Image _img) {  
		if (_img.sprite.packed) { // 打包图集     
			// fix is the packed rect as a fraction of the atlas. For example, x 256 and width 128
			// in a 1024-wide texture give 0.25 and 0.125.
			Vector4 fix = new Vector4(  
				_img.sprite.textureRect.x / _img.sprite.texture.width,  
				_img.sprite.textureRect.y / _img.sprite.texture.height,  
				_img.sprite.textureRect.width / _img.sprite.texture.width,  
				_img.sprite.textureRect.height / _img.sprite.texture.height);  
			// fix2 places the packed pixels inside the sprite's full rect; it differs from
			// (0,0,1,1) when the packed area is smaller than that rect.
			Vector4 fix2 = new Vector4(  
				_img.sprite.textureRectOffset.x / _img.sprite.rect.width,  
				_img.sprite.textureRectOffset.y / _img.sprite.rect.height,  
				_img.sprite.textureRect.width / _img.sprite.rect.width,  
				_img.sprite.textureRect.height / _img.sprite.rect.height); 

			// Writes into a copy of the material owned by this image, so other images that shared
			// the material keep their own values.
			_img.material = new Material(_img.material);
			_img.material.SetVector("fix", fix);  
			_img.material.SetVector("fix2", fix2);  
		} else { //单张贴图，不打包图集  
			// Unpacked sprites get identity vectors written straight into the current material,
			// with no copy made.
			_img.material.SetVector("fix", new Vector4(0,0,1,1));  
			_img.material.SetVector("fix2", new Vector4(0,0,1,1));  
		}  
	}  
}
