/*
 * A serializable generator over WaitForSeconds that keeps the DigController it was built with and,
 * on each GetEnumerator call, returns a new im made from that controller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class DigController : MonoBehaviour
{
    [Serializable]
    internal sealed partial class il : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal DigController controller;

        public il(DigController owner)
        {
            this.controller = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            // A new im is built on every call, so each enumeration starts from its own enumerator.
            return new im(this.controller);
        }
    }
}
