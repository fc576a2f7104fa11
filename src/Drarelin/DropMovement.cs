/*
 * Moves a drop straight down by ld.waterDropSpeedHeight.x every physics step, pausing while the
 * game is frozen, and destroys it once it has fallen waterDropSpeedHeight.y below its start.
 */
using UnityEngine;

namespace Drarelin
{
    public class DropMovement : MonoBehaviour
    {
        private float initPos;
        public OrchestraLD ld;

        // Start is called before the first frame update
        void Start()
        {
            initPos = this.gameObject.transform.position.y - ld.waterDropSpeedHeight.y;
        }

        void FixedUpdate()
        {

            if (GameController.instance.freezGame) {
                return;
            }

            this.gameObject.transform.position += Vector3.down * ld.waterDropSpeedHeight.x;
            if (this.gameObject.transform.position.y <= initPos)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
