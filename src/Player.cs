/*
 * Serializable record of a player's identity fields and school.
 */
using System;

[Serializable]
public class Player {
  public int id;
  public string name;
  public string cpf;
  public string email;
  public string genre;
  public string position;
  public bool complete;
  public School school = new School();
}
