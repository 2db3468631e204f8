/*
 * Integer health clamped to min and max that notifies its object's components through
 * OnHealthDamaged when damage lowers it.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public int min;
    public int current = 100;
    public int max = 100;

    public bool shootable = true;
    public bool bombable = true;

    public void Set(int amount)
    {
        current = Mathf.Clamp(amount, min, max);
    }
    public void Damage(int amount, string type)
    {
        if (!shootable && type == "shoot") return;
        if (!bombable && type == "bomb") return;

        int last = current;
        
        current -= amount;
        
        current = Mathf.Clamp(current, min, max);

        // Sends the amount actually lost after clamping: health 10, min 0 and 25 damage sends 10.
        if (last > current)
        {
            SendMessage("OnHealthDamaged", last - current, SendMessageOptions.DontRequireReceiver);
        }
    }
}
