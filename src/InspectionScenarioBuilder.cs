/*
 * Spawns the 3D scene for a scenario under a fresh root on the floor. It picks the floor material
 * by name, instantiates each cargo prefab, then that cargo's lashings, spacing the top lashings
 * along the cargo's z extent. Prefabs are found by case-insensitive GameObject name; a lashing's
 * name is its model name followed by its lashing type. Each lashing also gets a UI sprite chosen
 * by image type and the lashing's seed. Clear destroys the root, so each Build replaces the
 * previous scene.
 */
using System;
using UnityEngine;

namespace dratetia
{
    public class InspectionScenarioBuilder : MonoBehaviour
    {
        [Header("Floor")]
        [SerializeField]
        private Transform mFloor = null;
        [SerializeField]
        private Renderer mFloorRenderer = null;
        [SerializeField]
        private Material[] mFloorMaterials = null;

        [Header("Prefabs")]
        [SerializeField]
        private Cargo[] mCargoPrefabs = null;
        [SerializeField]
        private Lashing[] mLashingPrefabs = null;
        [SerializeField]
        private LashingSpriteEntry[] mLashingSprites = null;

        /// <summary>
        /// Parent of everything one Build creates; destroying it removes the whole scene in one
        /// step.
        /// </summary>
        private Transform mRoot;

        public void Build(Scenario scenario)
        {
            // Destroy takes effect at the end of the frame, so the old and new roots exist
            // together for the rest of this frame.
            Clear();

            mRoot = new GameObject("Root").transform;
            mRoot.SetParent(mFloor);
            mRoot.localPosition = Vector3.zero;
            mRoot.localRotation = Quaternion.identity;

            mFloorRenderer.material = FindFloorMaterial(scenario.FloorName);

            for (int i = 0; i < scenario.Cargo.Length; i++)
            {
                PlaceCargo(scenario.Cargo[i]);
            }
        }

        private Cargo PlaceCargo(ScenarioCargo cargoData)
        {
            Cargo newCargo = CreateCargo(cargoData);

            // A missing cargo prefab skips that cargo and all its lashings; the build goes on with
            // the next cargo.
            if (newCargo == null)
            {
                Debug.LogError("Failed to create cargo, can not create lashings!");
                return null;
            }

            PlaceLashings(newCargo, cargoData);

            return newCargo;
        }

        /// <summary>
        /// Slot positions are fractions from 0 to 1 handed to BuildGraphics. The defaults centre a
        /// single top lashing at 0.5. With two top lashings they land at 0.2 and 0.8. With more,
        /// the step is 1 / (top lashings - 1) from 0, so three top lashings give 0, 0.5 and 1.
        /// </summary>
        private void PlaceLashings(Cargo cargo, ScenarioCargo cargoData)
        {
            float posAddition = 0.5f;
            float position = 0.5f;

            int topLashings = 0;
            for (int i = 0; i < cargoData.Lashings.Length; i++)
            {
                Lashing prefab = FindLashingPrefab(cargoData.Lashings[i]);
                if (prefab != null && prefab.IsOnTop)
                {
                    topLashings++;
                }
            }

            if (topLashings == 2)
            {
                posAddition = 0.6f;
                position = 0.2f;
            }
            else if (topLashings > 2)
            {
                posAddition = 1f / (topLashings - 1);
                position = 0f;
            }

            for (int i = 0; i < cargoData.Lashings.Length; i++)
            {
                float posToUse = position;

                // Forward springs are pinned to slot 1 and backward springs to slot 0, and they
                // take a slot only if their prefab reports IsOnTop.
                if (cargoData.Lashings[i].LashingType == LashingType.ForwardSpring)
                {
                    posToUse = 1f;
                }
                else if (cargoData.Lashings[i].LashingType == LashingType.BackwardSpring)
                {
                    posToUse = 0f;
                }

                var newLashing = CreateLashing(cargoData.Lashings[i], cargo, posToUse);
                // A top lashing whose prefab is missing returns null here and does not advance the
                // slot, although it was counted above.
                if (newLashing != null && newLashing.IsOnTop)
                {
                    position += posAddition;
                }
            }
        }

        public void Clear()
        {
            if (mRoot != null)
            {
                Destroy(mRoot.gameObject);
            }
        }

        /// <summary>
        /// Unknown names log an error and fall back to the first material, so the array must be
        /// non-empty.
        /// </summary>
        private Material FindFloorMaterial(string materialName)
        {
            for (int i = 0; i < mFloorMaterials.Length; i++)
            {
                if (string.Compare(mFloorMaterials[i].name, materialName, true) == 0)
                {
                    return mFloorMaterials[i];
                }
            }

            Debug.LogError("Could not find floor of type: " + materialName);
            return mFloorMaterials[0];
        }

        private Cargo CreateCargo(ScenarioCargo cargoData)
        {
            Cargo prefab = FindPrefabByName(mCargoPrefabs, cargoData.ModelName);

            if (prefab == null)
            {
                Debug.LogError("Could not find Cargo prefab with name: " + cargoData.ModelName);
                return null;
            }

            Cargo cargo = Instantiate(prefab, mRoot);
            cargo.Initialize(cargoData);

            return cargo;
        }

        private Lashing CreateLashing(ScenarioLashing lashingData, Cargo cargo, float positionValue)
        {
            // The enum's name is appended; for example "Chain" with ForwardSpring looks for a
            // prefab named "ChainForwardSpring".
            string prefabName = lashingData.ModelName + lashingData.LashingType;

            Lashing prefab = FindPrefabByName(mLashingPrefabs, prefabName);

            if (prefab == null)
            {
                Debug.LogError("Could not find Lashing prefab with name: " + prefabName);
                return null;
            }

            Sprite uiSprite = null;
            // Uses the first error whose correct alternative names an image type. Each correct
            // alternative must be a LashingErrorAlternative, since the as-cast is dereferenced
            // directly.
            for (int i = 0; i < lashingData.Errors.Length; i++)
            {
                LashingErrorAlternative correctAlternative = lashingData.Errors[i].CorrectAlternative as LashingErrorAlternative;
                LashingImageType imageType = correctAlternative.LashingType;

                if (imageType != LashingImageType.None)
                {
                    uiSprite = GetLashingSprite(imageType, lashingData.SpriteSeed);
                    break;
                }
            }

            // Falls back on the model name; other model names stay at None and get a sprite only
            // if an entry for None exists.
            if (uiSprite == null)
            {
                LashingImageType imageType = LashingImageType.None;

                if (lashingData.ModelName == "TensionStrap")
                {
                    imageType = LashingImageType.Strap;
                }
                else if (lashingData.ModelName == "Chain")
                {
                    imageType = LashingImageType.Chain;
                }

                uiSprite = GetLashingSprite(imageType, lashingData.SpriteSeed);
            }

            Lashing lashing = Instantiate(prefab, mRoot);
            lashing.Initialize(lashingData, cargo.CargoData, positionValue, uiSprite);

            return lashing;
        }

        private Lashing FindLashingPrefab(ScenarioLashing lashingData)
        {
            string prefabName = lashingData.ModelName + lashingData.LashingType;
            Lashing prefab = FindPrefabByName(mLashingPrefabs, prefabName);

            return prefab;
        }

        /// <summary>
        /// Linear case-insensitive search in which the first match wins among duplicate names;
        /// returns null if nothing matches.
        /// </summary>
        private T FindPrefabByName<T>(T[] prefabs, string prefabName) where T : MonoBehaviour
        {
            for (int i = 0; i < prefabs.Length; i++)
            {
                if (string.Compare(prefabs[i].name, prefabName, true) == 0)
                {
                    return prefabs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry of the matching type, or null, leaving the lashing without a UI
        /// sprite.
        /// </summary>
        private Sprite GetLashingSprite(LashingImageType lashingType, int seed)
        {
            for (int i = 0; i < mLashingSprites.Length; i++)
            {
                LashingSpriteEntry entry = mLashingSprites[i];

                if (entry.mType == lashingType)
                {
                    return entry.GetSprite(seed);
                }
            }

            return null;
        }

        [Serializable]
        public class LashingSpriteEntry
        {
            public LashingImageType mType;
            public Sprite[] mSprite;

            public Sprite GetSprite(int seed)
            {
                if (mSprite == null || mSprite.Length == 0)
                {
                    return null;
                }

                // A non-negative seed maps cyclically onto the list; with three sprites, seed 7
                // picks index 1.
                return mSprite[seed % mSprite.Length];
            }
        }
    }
}
