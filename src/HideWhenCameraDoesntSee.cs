using UnityEngine;

public class HideWhenCameraDoesntSee : MonoBehaviour
{
    Transform myTransform;
    Transform mainCamera;
    // Use this for initialization
    void Start()
    {
        mainCamera = CameraControl.ParentCamera;
        myTransform = transform;
    }

    // Update is called once per frame
    // 한정된 메모리로 이펙트 객체 한계량을 처리할수 없다. - Destory로 없애는게 좋다.
    void Update()
    {
        // 10000 is a squared distance, so effects more than 100 units from the camera are
        // destroyed.
        if ((myTransform.position - mainCamera.position).sqrMagnitude > 10000f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }
}
