/*
 * Pairs each element descriptor with the component it instantiates and initializes.
 */
using UnityEngine;

public abstract class DialogElementDescriptor
{
    public abstract DialogElement instantiate();
}

public abstract class DialogElement : MonoBehaviour
{
    public abstract void init(DialogElementDescriptor desc);
}
