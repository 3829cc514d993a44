/*
 * Turns victim configs and designs into scene objects. BuildFromConfig rolls a fresh design with
 * VictimDesigner and hands it to BuildFromDesign, which clones the design's body prefab, names the
 * clone, and runs Setup on its VictimSetupBehaviour so the design's meshes and materials are
 * applied.
 */
using Config;
using UnityEngine;

namespace Victims
{
    public class VictimBuilder
    {
        public VictimSetupBehaviour BuildFromConfig(VictimConfig victimConfig, string gameObjectName = null)
        {
            if (victimConfig == null)
            {
                throw new System.Exception("Victim Config is null");
            }

            var designer = new VictimDesigner(victimConfig);
            var victimDesign = designer.DesignVictim();

            return BuildFromDesign(victimDesign, gameObjectName);
        }

        public VictimSetupBehaviour BuildFromDesign(VictimDesign victimDesign, string gameObjectName = null)
        {
            // Expects the cloned body to carry a VictimSetupBehaviour, since Setup is called on it
            // below.
            var victimGO = Object.Instantiate(victimDesign.VictimBody.gameObject);
            // With no name given, clones are named Victim-<InternalID>.
            victimGO.name = gameObjectName == null
                ? string.Format("Victim-{0}", victimDesign.Config.InternalID)
                : gameObjectName;
            var victim = victimGO.GetComponent<VictimSetupBehaviour>();
            victim.Setup(victimDesign);
            return victim;
        }
    }
}
