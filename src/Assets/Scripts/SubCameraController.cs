/*
 * In each LateUpdate while the main camera's move flag is set, aims this camera at the main
 * camera's target, or restores the rotation captured in Start when there is no target.
 */
using UnityEngine;

public class SubCameraController : MonoBehaviour
{
  public CameraController mainCamera;


  private Transform targetObj;
  private Transform myTransform;
  private Quaternion defaultRotation;
  // Use this for initialization
  void Start()
  {
    myTransform = transform;
    defaultRotation = myTransform.rotation;
  }

  // Update is called once per frame
  void Update()
  {
  }

  void LateUpdate()
  {
    if (!mainCamera.flagCameraMove)
    {
      return;
    }

    targetObj = mainCamera.GetTargetObjectTransform();

    if (targetObj != null)
    {
      myTransform.LookAt(targetObj);
    }
    else
    {
      myTransform.rotation = defaultRotation;
    }
  }
}
