/*
 * Holds the serializable signing options: a flag for automatic signing plus the provisioning
 * profile's UUID and name, as the tooltips describe.
 */
using System;
using UnityEngine;

namespace Daltara.Stickers
{
    [Serializable]
    public class SigningSettings
    {
        public bool AutomaticSigning = false;

        [Tooltip("The UUID of the provisioning profile")]
        public string ProvisioningProfile;

        [Tooltip("The name of the provisioning profile")]
        public string ProvisioningProfileSpecifier;
    }
}
