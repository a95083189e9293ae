/*
 * Draws a ship's name into a render texture and shows it on this object's mesh, hiding the mesh
 * for the player ship when its name should not be displayed. Name and colour come, in order of
 * precedence, from OverrideShipGameData, from a ShipConfiguration given to SetShipConfiguration or
 * lazily taken from the active player ship, or from the stored ship data. SetShipConfiguration
 * moves the name, colour and display-flag subscriptions from the old configuration to the new one,
 * and each of those changes leads into RefreshNameVisibility. The texture is regenerated whenever
 * it is missing or no longer created, and rebuilt when the multisample option changes.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
    public class ShipNameMesh : OnyxBehavior
    {
        public ShipGameDataReference OverrideShipGameData;

        /// <summary>
        /// Owned here: released and destroyed in OnyxDestroy, and handed back to the generator so
        /// it is drawn into again while still created.
        /// </summary>
        private RenderTexture m_namePlateRenderTexture;
        private ShipConfiguration m_shipConfig;
        private ShipGameData m_shipGameData;
        private AlphaControl m_alphaControl;

        private bool m_isPlayerShip;
        /// <summary>
        /// Starts true because the mesh begins visible; it lets HideMesh and ShowMesh run only on a
        /// change of state.
        /// </summary>
        private bool m_meshShown = true;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            gameObject.layer = LayerUtility.DynamicsNoShadowLayerIndex;

            // Removed first so that enabling again does not subscribe twice.
            GameState.Option.OnMultiSamplesChanged -= OnMultiSamplesChanged;
            GameState.Option.OnMultiSamplesChanged += OnMultiSamplesChanged;

            RefreshNameVisibility();
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // Checked every frame so the plate is redrawn as soon as the texture is missing or no
            // longer created.
            if (m_namePlateRenderTexture == null || m_namePlateRenderTexture.IsCreated() == false)
            {
                ApplyNamePlateRenderTexture();
            }
        }



        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            if (m_shipConfig != null)
            {
                m_shipConfig.OnShipNameChanged.Unsubscribe(OnShipNameChanged);
                m_shipConfig.OnColorChanged.Unsubscribe(OnColorChanged);
                m_shipConfig.OnDisplayShipNameChanged.Unsubscribe(OnDisplayShipNameChanged);
            }
        }

        protected override void OnyxDestroy()
        {
            if (m_namePlateRenderTexture != null)
            {
                m_namePlateRenderTexture.Release();
                ResourceManager.DestroyTexture(m_namePlateRenderTexture);
            }

            GameState.Option.OnMultiSamplesChanged -= OnMultiSamplesChanged;
            base.OnyxDestroy();
        }

        private void OnMultiSamplesChanged(int value)
        {
            // A created texture can't change its sample count, so it is released, made again and
            // redrawn; one not yet made picks it up from the options when generated.
            if (m_namePlateRenderTexture != null && m_namePlateRenderTexture.IsCreated())
            {
                m_namePlateRenderTexture.Release();
                m_namePlateRenderTexture.antiAliasing = value;
                m_namePlateRenderTexture.Create();
                ApplyNamePlateRenderTexture();
            }
        }

        private void OnDisplayShipNameChanged(bool state)
        {
            RefreshNameVisibility();
        }

        private void OnShipNameChanged(string shipName)
        {
            RefreshNameVisibility();
        }

        /// <summary>
        /// Only the ShipName colour slot affects the plate; other colour changes are ignored.
        /// </summary>
        private void OnColorChanged(ShipColorType colorType, Color color)
        {
            if (colorType == ShipColorType.ShipName)
            {
                RefreshNameVisibility();
            }
        }

        public void RefreshNameVisibility()
        {
            // Is this a configured ship? Should we be regenerating a texture at this point?
            if (ShouldDisplayName())
            {
                ApplyNamePlateRenderTexture();
            }

            var alphaControl = GetAlphaControl();
            var meshRenderer = GetComponent<MeshRenderer>();

            // Hidden only for the player ship whose name is not displayed; every other ship, and a
            // player ship showing its name, keeps the mesh shown.
            if (m_isPlayerShip && ShouldDisplayName() == false)
            {
                if (m_meshShown)
                {
                    alphaControl.HideMesh(meshRenderer);
                    m_meshShown = false;
                }
            }
            else
            {
                if (m_meshShown == false)
                {
                    alphaControl.ShowMesh(meshRenderer);
                    m_meshShown = true;
                }
            }
        }

        private ShipConfiguration GetShipConfig()
        {
            // The player-ship fallback runs only when neither a configuration nor ship data was
            // given; it also marks this as the player ship and subscribes to that ship's events.
            if (m_shipConfig == null && DataObject.IsNullOrEmpty(m_shipGameData))
            {
                SetShipConfiguration(ShipManager.Instance.GetActivePlayerShip(), ShipManager.Instance.GetActivePlayerShip().ShipData, true);
            }
            return m_shipConfig;
        }

        private AlphaControl GetAlphaControl()
        {
            if (m_alphaControl == null)
            {
                m_alphaControl = ResourceManager.GetOrAddComponent<AlphaControl>(this.gameObject);
            }

            return m_alphaControl;
        }

        public void SetIsPlayerShip(bool isPlayerShip)
        {
            m_isPlayerShip = isPlayerShip;
            RefreshNameVisibility();
        }

        /// <summary>
        /// Unsubscribing before the reference is replaced keeps the old configuration from calling
        /// back into this mesh.
        /// </summary>
        public void SetShipConfiguration(ShipConfiguration config, ShipGameData shipGameData, bool isPlayerShip)
        {
            // Decouple event handlers from old config
            if (m_shipConfig != null)
            {
                m_shipConfig.OnShipNameChanged.Unsubscribe(OnShipNameChanged);
                m_shipConfig.OnColorChanged.Unsubscribe(OnColorChanged);
                m_shipConfig.OnDisplayShipNameChanged.Unsubscribe(OnDisplayShipNameChanged);
            }


            m_shipConfig = config;
            m_shipGameData = shipGameData;
            m_isPlayerShip = isPlayerShip;

            // Binds event handlers for new config
            if (m_shipConfig != null)
            {
                m_shipConfig.OnShipNameChanged.Subscribe(OnShipNameChanged);
                m_shipConfig.OnColorChanged.Subscribe(OnColorChanged);
                m_shipConfig.OnDisplayShipNameChanged.Subscribe(OnDisplayShipNameChanged);

            }

            RefreshNameVisibility();
        }

        private Color GetShipNameColor()
        {
            // An override always wins over the configuration and the stored ship data.
            if (!DataReference.IsNullOrEmpty(OverrideShipGameData))
                return ColorUtilities.Color(OverrideShipGameData.ShipNameColor);

            if (GetShipConfig() == null)
            {
                // With no configuration, the stored ship data supplies the colour.
                return ColorUtilities.Color(m_shipGameData.ShipNameColor);
            }
            return GetShipConfig().ShipNameColor;
        }

        private string GetShipName()
        {
            if (!DataReference.IsNullOrEmpty(OverrideShipGameData))
                return OverrideShipGameData.GetShipName();

            if (GetShipConfig() == null)
            {
                return m_shipGameData.GetShipName();
            }
            return GetShipConfig().ShipName;
        }

        private bool ShouldDisplayName()
        {
            // Outside play mode no name is shown, so there RefreshNameVisibility generates no
            // texture and hides a player ship's mesh.
            if(!Application.isPlaying){
            	return false;
            }

            // If we are playing we'll always want to show the name if the overridedata is there :)
            if (!DataReference.IsNullOrEmpty(OverrideShipGameData))
                return true;

            if (GetShipConfig() == null)
            {
                // For data-only ships the name is shown only when it differs from the type name; a
                // ship called by its type name gets no plate texture here.
                return m_shipGameData.GetShipName() != m_shipGameData.GetShipTypeName();
            }
            return GetShipConfig().DisplayShipName;
        }

        public void ApplyNamePlateRenderTexture()
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            // Passing the current texture lets the generator draw into it while it is still
            // created instead of allocating a new one.
            m_namePlateRenderTexture = ShipNameTextureGenerator.GenerateTexture(GetShipName(), GetShipNameColor(), m_namePlateRenderTexture);
            meshRenderer.material.mainTexture = m_namePlateRenderTexture;

            // Toggle the alpha to force the shader to reset to the current alpha-masked sub-shader
            GetAlphaControl().Alpha = 1;
            GetAlphaControl().Alpha = .99f;
        }
    }
}
