/*
 * Asset listing a name and a description for each room, looked up by exact name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Rooms Descriptions", menuName = "LT/Data/Rooms Descriptions", order = 0)]
public class RoomsDescriptions : ScriptableObject
{
    [System.Serializable] public struct RoomInfo {
        public string roomName;
        public string description;
    }

    public RoomInfo[] rooms;

    public RoomInfo GetInfoByRoomName(string roomName) {
        foreach (var room in rooms) {
            if (room.roomName == roomName) {
                return room;
            }
        }

        // An unknown name returns an entry carrying that name and a null description.
        return new RoomInfo() {roomName = roomName};
    }
}
