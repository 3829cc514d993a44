/*
 * Builds preview victims in the scene from a game and victim config. PreviewVictim checks that
 * both configs are set, clamps the layout settings, replaces any object named VictimContainer with
 * a fresh one, and fills it with NumToBuild victims laid out in rows NumPerRow wide, with optional
 * random jitter. Start separately builds one victim from the config plus ten from that same design
 * and lines them up along x.
 */
using Config;
using UnityEngine;

namespace Victims
{
    public class PreviewVictimBehaviour : MonoBehaviour
    {
        public GameConfig GameConfig;
        public VictimConfig VictimConfig;
        public bool RandomizePosition;
        public float RandomAmount;

        [Space(10)]
        public int NumToBuild = 1;

        public int NumPerRow = 10;
        public float UnitsPerVictim = 2f;

        public void PreviewVictim()
        {
            if (GameConfig == null)
            {
                Debug.Log("No game config! Drag a game config onto the Build Victim behaviour.");
                return;
            }

            if (VictimConfig == null)
            {
                Debug.Log("No victim config! Drag a victim config onto the Build Victim Behaviour.");
                return;
            }

            // The clamps write back to the serialized fields, so the corrected values stay on the
            // component after the call.
            if (NumToBuild <= 0)
            {
                NumToBuild = 1;
            }

            if (UnitsPerVictim < 2)
            {
                UnitsPerVictim = 2;
            }

            if (RandomAmount < 0)
            {
                RandomAmount = 0;
            }

            var containerName = "VictimContainer";
            // Removing the earlier container first keeps repeated previews from piling up;
            // GameObject.Find matches only by name.
            var container = GameObject.Find(containerName);
            if (container != null)
            {
                DestroyImmediate(container);
            }

            container = new GameObject(containerName);
            AssembleMultipleVictims(container);
        }

        private void AssembleMultipleVictims(GameObject containerGO)
        {
            // Centers the first row on x = 0: with 25 victims, 10 per row and 2 units each, xPos =
            // -(10*2)/2 = -10, so a row runs x = -10, -8, …, 8; with 4 victims it is -(4*2)/2 =
            // -4, giving -4, -2, 0, 2.
            var xPos = NumToBuild > NumPerRow
                ? -(NumPerRow * UnitsPerVictim) / 2
                : (-(NumToBuild * UnitsPerVictim) / 2);
            var startPosition = new Vector3(xPos, 0, 0);
            var additionalPosition = new Vector3(0, 0, 0);

            var rowCount = 0;
            for (var i = 0; i < NumToBuild; i++)
            {
                var victim = AssembleVictim(i + 1);
                // With randomizing off, additionalPosition stays at zero; with it on, each victim
                // gets a fresh x and z offset in [-RandomAmount, RandomAmount].
                if (RandomizePosition)
                {
                    additionalPosition = new Vector3(UnityEngine.Random.Range(-RandomAmount, RandomAmount), 0,
                        UnityEngine.Random.Range(-RandomAmount, RandomAmount));
                }

                victim.gameObject.transform.SetParent(containerGO.transform);
                // Set after parenting, as a world position; the new container sits at the origin,
                // so it matches the local offset.
                victim.gameObject.transform.position = startPosition + additionalPosition;

                startPosition.x += UnitsPerVictim;
                rowCount++;

                // Every NumPerRow victims, x returns to the row start and the next row begins
                // UnitsPerVictim further along z.
                if (rowCount % NumPerRow == 0)
                {
                    startPosition.x = xPos;
                    startPosition.z += UnitsPerVictim;
                }
            }
        }

        private VictimSetupBehaviour AssembleVictim(int number)
        {
            // Numbers are 1-based, so names run Victim-<InternalID>-1, Victim-<InternalID>-2, and
            // so on.
            var victimName = string.Format("Victim-{0}-{1}", VictimConfig.InternalID, number);
            var victimBuilder = new VictimBuilder();
            return victimBuilder.BuildFromConfig(VictimConfig, victimName);
        }

        private void Start()
        {
            var victims = new System.Collections.Generic.List<VictimSetupBehaviour>();
            var builder = new VictimBuilder();
            // Only this first victim rolls a new design; the ten built next reuse that design, so
            // all eleven share the same picks and material objects.
            var baseVictim = builder.BuildFromConfig(VictimConfig, this.name);
            victims.Add(baseVictim);
            for (var i = 0; i < 10; i++)
            {
                var victim = builder.BuildFromDesign(baseVictim.Design);
                victims.Add(victim);
            }

            var xPosition = -8f;
            foreach (var victim in victims)
            {
                // The += runs before the vector is built, so the eleven victims sit at x = -6.5,
                // -5, …, 8.5, 1.5 apart.
                victim.transform.position = new Vector3(xPosition += 1.5f, 0, 0);
            }
        }
    }
}
