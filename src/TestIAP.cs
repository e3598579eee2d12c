/*
 * Two public handlers whose only action is writing a fixed message to the Unity console.
 */
using UnityEngine;

public class TestIAP : MonoBehaviour
{
   public void MuaThanhCong()
    {
        Debug.Log("Mua thanh cong");
    }

    public void MuaThatBai()
    {
        Debug.Log("Mua that bai");
    }
}
