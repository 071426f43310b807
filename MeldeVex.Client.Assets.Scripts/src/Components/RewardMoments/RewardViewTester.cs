/*
 * Declares RewardViewTester as a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Rounds;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Users;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class RewardViewTester : MonoBehaviour
    {

    }
}
