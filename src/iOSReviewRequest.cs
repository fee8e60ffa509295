/*
 * Request is a static entry point whose body is empty, so calling it does nothing.
 */
using UnityEngine;




public class iOSReviewRequest : MonoBehaviour
{
    public static void Request()
    {
    }
    
}
