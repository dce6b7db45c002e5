/*
 * Serializable pair of an object name and a minimum count, stating how many objects with that name
 * a zone asks for; SerializeField lets both be set in the Unity inspector.
 */
using System;
using Common;
using Common.Math;
using JetBrains.Annotations;
using UnityEngine;

namespace Game {
    [Serializable]
    public class ZoneObjectRequirement {
        [SerializeField] private string objectName;
        /// <summary>
        /// Defaults to 1 when built by the parameterless constructor or by serialization.
        /// </summary>
        [SerializeField] private int minCount = 1;

        public ZoneObjectRequirement() {
        }

        public ZoneObjectRequirement(string objectName, int minCount) {
            this.objectName = objectName;
            this.minCount = minCount;
        }

        public string ObjectName {
            get => objectName;
            set => objectName = value;
        }

        public int MinCount {
            get => minCount;
            set => minCount = value;
        }
    }
}
