/*
 * Chooses a victim config and rolls a design from it. A positive ID with a non-empty special list
 * selects the special victim whose numeric InternalID matches; in all other cases, or when no
 * special matches, a random entry from randomVictims is used. The chosen config then goes to
 * VictimDesigner.
 */
using System;
using System.Linq;
using Config;

namespace Victims
{
    public class VictimPicker
    {
        public VictimDesign PickVictimDesign(VictimConfig[] randomVictims, VictimConfig[] specialVictims = null,
            int? victimID = null)
        {
            if (randomVictims == null)
            {
                throw new ArgumentNullException("Random victims list cannot be null");
            }

            VictimConfig victimConfig = null;

            // A null or zero ID, or no special victims, skips the special lookup and picks at
            // random.
            if (victimID == null || (victimID == 0 && victimID != null) || specialVictims == null ||
                specialVictims.Length == 0)
            {
                victimConfig = randomVictims[UnityEngine.Random.Range(0, randomVictims.Length)];
            }
            else
            {
                if (victimID == null)
                {
                    throw new ArgumentNullException("Special victim ID is null");
                }

                // SingleOrDefault throws if two special victims share the ID; entries whose
                // InternalID is not an integer never match.
                victimConfig = specialVictims.SingleOrDefault(vc =>
                {
                    int vcID;
                    return int.TryParse(vc.InternalID, out vcID) && vcID == victimID.Value;
                });

                // An ID with no matching special victim falls back to a random pick.
                if (victimConfig == null)
                {
                    victimConfig = randomVictims[UnityEngine.Random.Range(0, randomVictims.Length)];
                }
            }

            var designer = new VictimDesigner(victimConfig);
            return designer.DesignVictim();
        }
    }
}
