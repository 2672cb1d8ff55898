/*
 * Shares the level's settings through a static Instance that each Awake overwrites: which task
 * types are usable, and the Cinemachine target group that targets join and leave.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CS_GameManager : MonoBehaviour
{
    public static CS_GameManager Instance;

    [SerializeField] private List<TaskZoneType> abilities = new List<TaskZoneType>();
    [SerializeField] private CinemachineTargetGroup cameraTargetGroup;

    private void Awake()
    {
        Instance = this;
    }

    public bool HasAbility(TaskZoneType ability) { return abilities.Contains(ability); }

    public void AddTransformToCameraTargetGroup(Transform target) { cameraTargetGroup.AddMember(target, 1f, 1f); }

    public void RemoveTransformFromCameraTargetGroup(Transform target) { cameraTargetGroup.RemoveMember(target); }
}
