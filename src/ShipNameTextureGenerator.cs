/*
 * Renders a text label through its own camera into a render texture, using one prefab instance
 * loaded on first use and kept across scene loads. Each GenerateTexture call activates that
 * instance, reuses the given texture if it is still created or else allocates a 1024×256
 * mip-mapped one with the current multisample count, sets text, colour and alpha, and renders one
 * frame. Unless LiveRefreshTexture is set, the camera is detached and the object deactivated after
 * each render. A language change flags the font material so its face overlay is applied again on
 * the next render.
 */
using Game;
using Onyx;
using UnityEngine;

namespace Game
{
	public class ShipNameTextureGenerator : OnyxBehavior
	{
		public Camera cam;
        public TMPro.TextMeshPro textMeshPro;

        public Texture2D DistressTextureOverlay;

		public bool LiveRefreshTexture;
		static private ShipNameTextureGenerator NameGenerator;

        private bool m_materialRefreshNeeded = true;
    
        protected override void OnyxAwake() {
            base.OnyxAwake();
        
            StringTableManager.OnLanguageChanged += OnLanguageChanged;
        
            if(!LiveRefreshTexture )
                gameObject.SetActive(false);
        }

        private void OnLanguageChanged(Language newLanguage)
        {
            m_materialRefreshNeeded = true;
        }

		protected override void OnyxValidate()
		{
			base.OnyxValidate();
			if(!LiveRefreshTexture )
			{
				gameObject.SetActive(false);
                cam.targetTexture = null;
			}
		}

        protected override void OnyxDestroy()
        {
            StringTableManager.OnLanguageChanged -= OnLanguageChanged;
            base.OnyxDestroy();
        }

		static ShipNameTextureGenerator GetNameGenerator()
		{
			if ( NameGenerator == null )
			{
				// Unparented, excluded from saving and kept across scene loads, so every later
				// call reuses this instance.
				GameObject generatorInstance = ResourceManager.LoadAsset("Assets/Prefabs/Ships/ShipNameGenerator.prefab", AssetBundleHint.Ships) as GameObject;
				NameGenerator = generatorInstance.GetComponent<ShipNameTextureGenerator>();
                NameGenerator.transform.parent = null;
                NameGenerator.hideFlags = HideFlags.DontSave;
                DontDestroyOnLoad(NameGenerator);
			}
			return NameGenerator;
		}
		static public RenderTexture GenerateTexture( string name, Color color, RenderTexture renderTexture )
		{
			return GetNameGenerator().GenerateTextureInternal(name, color, renderTexture);
		}

		RenderTexture GenerateTextureInternal( string name, Color color, RenderTexture renderTexture)
		{   
            gameObject.SetActive(true);

			if (renderTexture == null || renderTexture.IsCreated() == false)
			{
				renderTexture = new RenderTexture(1024, 256, 0);
				renderTexture.name = "Ship Name";
				renderTexture.autoGenerateMips = true;
				renderTexture.useMipMap = true;
				renderTexture.antiAliasing = GameState.Option.MultiSamples;
			}	

            if (m_materialRefreshNeeded)
            {
                var material = textMeshPro.fontMaterial;
                material.SetTexture("_FaceTex", DistressTextureOverlay);
                material.SetTextureScale("_FaceTex", new Vector2(0.3f, 0.3f));
                textMeshPro.fontMaterial = material;
                m_materialRefreshNeeded = false;
            }

            textMeshPro.text = name;
            
            float maxColor = Mathf.Max(color.r, color.g, color.b);
            // Brighter colours get less alpha: a brightest channel of 1 gives 0.7, black gives
            // 1.0, and 0.5 gives 0.7 + 0.5 × 0.3 = 0.85.
            float maxAlpha = 0.7f + (1.0f - maxColor) * 0.3f;
			textMeshPro.color = color;
            textMeshPro.alpha = maxAlpha;
			cam.targetTexture = renderTexture;

			cam.Render();

			if ( !LiveRefreshTexture )
			{
				// Detaching the target keeps later camera renders from drawing into the caller's
				// texture.
				cam.targetTexture = null;
				gameObject.SetActive(false);
			}
			return renderTexture;
		}
	}
}
