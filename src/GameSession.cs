/*
 * An asset that stores the selected difficulty id, starting as "normal". Null or blank ids are
 * ignored, so the stored id is never replaced by an empty one.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [CreateAssetMenu(menuName = "ItGrows/Game Session", fileName = "GameSession")]
    public sealed class GameSession : ScriptableObject
    {
        [SerializeField] private string _selectedDifficultyId = "normal";

        public string SelectedDifficultyId => _selectedDifficultyId;

        public void SetDifficulty(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }
            _selectedDifficultyId = id;
        }
    }
}
