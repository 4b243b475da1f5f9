namespace UnityEngine.UI.Extensions {
    /// <summary>
    /// This is an abstract class provided as a base interface to your Shine_UI for UI elements.
    /// </summary>
    public abstract class Shine : MonoBehaviour {
        protected Coroutine shine_co;
        /// <summary>
        /// Connect unique methods please, not a generic one.
        /// </summary>
        /// <param name="value"></param>
        protected abstract void ChangeVal(float value);
		/// <summary>
		/// The band runs from 1.1 down to -1.1, a little past both edges, so the shine starts and
		/// ends off the element.
		/// </summary>
		[Range(-1.1f, 1.1f)]
        public float yOffset = -1.1f;

        public float shine_speed = .05f;
        public float delay_between = 10; // wait time to run again.
        public float start_delay = 1;
        public bool shine_once = false;
        public bool auto_enable_shine = true;

        public float YOffset {
            get { return yOffset; }
            set {
                // ChangeVal runs before the field is stored, so subclasses apply each new value
                // here.
                ChangeVal(value);
                yOffset = value;
            }
        }

        /// <summary>
        ///  use this for making shine.
        /// </summary>
        public void MakeItShine() {
            if (shine_co != null) {
                StopCoroutine(shine_co);
                // A restart resets the offset through the property so the visual updates.
                // StopShining writes only the field.
                YOffset = -1.1f;
            }
            shine_co = StartCoroutine(HandleSheen());
        }

        public void StopShining() {
            if (shine_co != null) {
                StopCoroutine(shine_co);
                shine_co = null;
            }
            yOffset = -1.1f;
        }

        System.Collections.IEnumerator HandleSheen() {
            yield return new WaitForSeconds(start_delay);
            while (true) {
                var yoffset = 1.1f;
                while (yoffset >= -1.1f) {
                    // With speed 0.05 this takes about 44 frames per pass.
                    yoffset -= shine_speed;
                    YOffset = yoffset;
                    yield return new WaitForEndOfFrame();
                }
                yoffset = 1.1f;
                if (shine_once) {
                    // StopShining stops this coroutine, so nothing after it runs when shine_once
                    // is set.
                    StopShining();
                }
                yield return new WaitForSeconds(delay_between);
            }
        }
    }
}
