/*
 * Drives the falling piece. Start finds the GameControl by tag, points the child blocks downward,
 * may swap one block for the special object, and calls GameOver if the new piece already collides.
 * Moves and rotations change the transform first and then check every child block against
 * GameControl's grid, undoing the change on a collision. DestroyBlockScript writes the blocks into
 * the grid, hands them over and removes the piece.
 */
using UnityEngine;

public class BlockControl : MonoBehaviour
{
    public GameControl
        gameCTRL;
    public Transform
        transSelf;
    public Transform[]
        arrBlocks;
    public GameObject
        objSpecial;

    /// <summary>
    /// The number of rotation states; 1 means the piece does not rotate.
    /// </summary>
    public int
        iRotateInfo = 1;
	private int
        iRotateState;

    // MONOBEHAVIOUR METHODS

    private void
        Start()
    {
        gameCTRL = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();

        UpdateBlocks();
        SpecialBlock();

        if (ControlBlock())
        {
            gameCTRL.GameOver();
        }
    }

    // ROTATION

    public bool
        Rotate(int r)
    {
        // Returns true only when the rotation was applied. A piece with one state always returns
        // false.
        bool
            b = false;

        if (iRotateInfo != 1)
        {
            b = true;

            UpdateRotateState(r);

            if (SetRotation())
            {
                UpdateRotateState(-r);
                b = false;
            }

            UpdateBlocks();
        }

        return b;
    }
    private void
        UpdateRotateState(int r)
    {
        // Wraps around the state count. Example: with 4 states, 3 + 1 becomes 0 and 0 - 1 becomes
        // 3.
        iRotateState += r;

        if (iRotateState < 0)
        {
            iRotateState = (iRotateInfo - 1);
        }
        else if (iRotateState > (iRotateInfo - 1))
        {
            iRotateState = 0;
        }
    }
    private bool
        SetRotation()
    {
        Quaternion q = transSelf.rotation;
        // Keeps the current y angle, which is the view side, and sets the z turn to state times
        // 90.
        transSelf.rotation = Quaternion.Euler(0, q.eulerAngles.y, iRotateState*90);

        if (ControlBlock())
        {
            transSelf.rotation = q;

            // Here true means the rotation was blocked and undone.
            return true;
        }

        return false;
    }

    // PUSHING

    public bool 
        PushLeft()
    { 
        int
            rot = gameCTRL.GetRotateInfo();
        // Moves along the grid's column axis. When the rotate info is greater than 1 the direction
        // flips, so that left stays left on screen when the view is from the other side.
        Vector3
            dir = ((rot % 2 == 0) ? Vector3.left : Vector3.back);

        if (rot > 1)
        {
            dir *= -1;
        }

        transSelf.Translate(dir, Space.World); 

        if (ControlBlock())
        {
            transSelf.Translate(dir*-1, Space.World);

            return false;
        }

        return true;
    }
    public bool
        PushRight()
    {
        int
            rot = gameCTRL.GetRotateInfo();
        Vector3
            dir = ((rot % 2 == 0) ? Vector3.right : Vector3.forward);

        if (rot > 1)
        {
            dir *= -1;
        }

        transSelf.Translate(dir, Space.World);

        if (ControlBlock())
        {
            transSelf.Translate(dir * -1, Space.World);

            return false;
        }

        return true;
    }
    public bool
        PushDown()
    {
        transSelf.Translate(Vector3.down, Space.World);

        if (ControlBlock())
        {
            transSelf.Translate(Vector3.up, Space.World);

            // Returns true when the piece has landed, after stepping back above the blocked cell.
            return true;
        }

        return false;
    }
    public void
        Drop()
    {
        bool
            b = false;

        while (!b)
        {
            // Repeats single steps down until PushDown reports a collision.
            b = PushDown(); 
        }
    }

    // HELPER METHODS

    private void
        UpdateBlocks()
    {
        for (int a = 0; a < arrBlocks.Length; a++)
        {
            arrBlocks[a].LookAt(arrBlocks[a].position + Vector3.down);

            if (gameCTRL.GetRotateInfo() % 2 != 0)
            {
                Vector3 v = arrBlocks[a].eulerAngles;
                // On odd view sides the z angle is set to 270 after looking down, so the blocks
                // face the same way.
                v.z = 270.0f;
                arrBlocks[a].eulerAngles = v;
            }
        }
    }
    private bool
        ControlBlock()
    {
        int
            rotationInfo = gameCTRL.GetRotateInfo();
        int
            controlH = 0,
            controlV = 0;

        for (int a = 0; a < arrBlocks.Length; a++)
        {
            controlH = Mathf.RoundToInt(arrBlocks[a].position.y);
            // Row and column are rounded world positions, with the column taken from x or z by the
            // view side, as in GameControl's grid.
            controlV = Mathf.RoundToInt(((rotationInfo % 2 == 0) ? arrBlocks[a].position.x : arrBlocks[a].position.z));

            if (gameCTRL.BlockTest(controlH, controlV))
            {
                return true;
            }
        }

        return false;
    }
    
    // SPOT THE BLOCK

    public void
        DestroyBlockScript()
    {
        int
            rotationInfo = gameCTRL.GetRotateInfo();
        int
            posH = 0,
            posV = 0;

        // SET INFO
        for (int a = 0; a < arrBlocks.Length; a++)
        {
            posH = Mathf.RoundToInt(arrBlocks[a].position.y);
            posV = Mathf.RoundToInt(((rotationInfo % 2 == 0) ? arrBlocks[a].position.x : arrBlocks[a].position.z));

            // Marks each block's cell as filled in the grid.
            gameCTRL.SetMatrixValue(posH, posV, 1);

            // SET BLOCK TRANSFORM PARENT
            arrBlocks[a].parent = gameCTRL.transBlockDump;

            // ENABLE FX
            SetBlockFX
                fx = arrBlocks[a].GetComponent<SetBlockFX>();
            fx.enabled = true;
        }

        // The blocks were moved to transBlockDump first, so destroying this object does not take
        // them with it.
        Destroy(gameObject);
    }

    // SPECIAL BLOCK

    private void
        SpecialBlock()
    {
        // About a 10% chance per piece.
        if (Random.Range(0.0f, 1.0f) > 0.9f)
        {
            // The integer Random.Range excludes its upper bound, so the index is always valid.
            int
                index = Random.Range(0, arrBlocks.Length);
            Transform
                trans = arrBlocks[index];
            GameObject
                obj = Instantiate(objSpecial, trans.position, trans.rotation);

            obj.transform.parent = transform;
            Destroy(arrBlocks[index].gameObject);
            // The array slot is replaced so that collision checks and grid writes use the special
            // block.
            arrBlocks[index] = obj.transform;
        }
    }
}
