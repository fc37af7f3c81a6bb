using UnityEngine;

/// <summary>
/// Debug IMGUI screen for listing, creating and deleting players through PlayerManager; one screen
/// is drawn at a time through onGUI.
/// </summary>
public class PlayerUIExample : MonoBehaviour
{
	private const float LABEL_SIZE = 100;
	private const float INPUT_SIZE = 100;
	
	/// <summary>
	/// valores padrões de player
	/// </summary>
	private Player cPlayer = new Player();
	/// <summary>
	/// Holds the screen drawn each OnGUI call; swapping it switches between the list and the create
	/// form.
	/// </summary>
	private System.Action onGUI;
	
	private void Start()
	{
		// Assigned before the first OnGUI so the delegate is never null when drawn.
		onGUI = GUIListPlayers;
		PlayerManager.LoadPlayers();
	}

	private void OnGUI()
	{
		onGUI();
	}

	/// <summary>
	/// interface de leitura de um player
	/// </summary>
	void GUICreatePlayer()
	{
		GUILayout.BeginVertical(GUI.skin.box);
		{
			// Fields write straight into cPlayer by ref, so typed values persist across frames
			// until Criar is pressed.
			GUIInputString("NOME", ref cPlayer.name);
			GUIInputString("CPF", ref cPlayer.cpf);
			GUIInputString("EMAIL", ref cPlayer.email);
			GUIInputTwoToggle("GÊNERO", GENRE_MALE, GENRE_FEMALE, ref cPlayer.genre);
			GUIInputString("ATIVIDADE", ref cPlayer.position);
			
			if (GUILayout.Button("Criar"))
			{
				PlayerManager.CreatePlayer(cPlayer);
				// A fresh Player is needed because the created instance is now owned by
				// PlayerManager's list.
				cPlayer = new Player();
				onGUI = GUIListPlayers;
			}
		}
		GUILayout.EndVertical();
	}
	
	private Vector2 scrollPosition;
	
	/// <summary>
	/// interface de leitura de player
	/// </summary>
	private void GUIListPlayers()
	{
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		{
			GUILayout.BeginVertical(GUI.skin.box);
			{
				// Newest players are inserted at index 0, so iterating backwards shows the oldest
				// first.
				for (int i = PlayerManager.GetPlayers().Length - 1; i >= 0; i--)
					GUILabelPlayer(PlayerManager.GetPlayers()[i]);
				
				if (GUILayout.Button("Create"))
				{
					onGUI = GUICreatePlayer;
				}
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndScrollView();
	}
	
	const string GENRE_MALE = "Masculino";
	const string GENRE_FEMALE = "Feminino";
	
	/// <summary>
	/// exibir dados de player
	/// </summary>
	/// <param name="player"></param>
	void GUILabelPlayer(Player player)
	{
		GUILayout.BeginVertical(GUI.skin.box);
		{
			GUILabelValue("ID: ", player.id.ToString());
			GUILabelValue("nome: ", player.name);
			GUILabelValue("cpf: ", player.cpf);
			GUILabelValue("email: ", player.email);
			GUILabelValue("gênero", player.genre);
			GUILabelValue("activity: ", player.position);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("delete"))
			{
				PlayerManager.DeletePlayer(player);
			}
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// exibir um label e um input 'toggle' customizado
	/// para componente de 'genêro'
	/// </summary>
	/// <param name="label"></param>
	/// <param name="toggle1"></param>
	/// <param name="toggle2"></param>
	/// <param name="value"></param>
	void GUIInputTwoToggle(string label, string toggle1, string toggle2, ref string value)
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label(label, GUILayout.Width(LABEL_SIZE));
			// Acts as a radio pair: a toggle only writes when checked, so clicking the checked one
			// again leaves the value unchanged.
			if (GUILayout.Toggle(value == GENRE_MALE, GENRE_MALE))
				value = GENRE_MALE;
			
			if (GUILayout.Toggle(value == GENRE_FEMALE, GENRE_FEMALE))
				value = GENRE_FEMALE;
		}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// exibir um label e um input de texto
	/// informando um valor 'somente leitura'
	/// </summary>
	/// <param name="label"></param>
	/// <param name="value"></param>
	void GUILabelValue(string label, string value)
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label(label, GUILayout.Width(LABEL_SIZE));
			GUILayout.Label(value, GUI.skin.box, GUILayout.Width(INPUT_SIZE));
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// exibir um label e um input de texto
	/// permitindo alterar a variável
	/// </summary>
	/// <param name="label"></param>
	/// <param name="value"></param>
	void GUIInputString(string label, ref string value)
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label(label, GUILayout.Width(LABEL_SIZE));
			value = GUILayout.TextField(value, GUILayout.Width(INPUT_SIZE));
		}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// exibir um label e um input numérico
	/// permitindo alterar a variável
	/// </summary>
	/// <param name="label"></param>
	/// <param name="value"></param>
	void GUIInputInt(string label, ref int value)
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label(label, GUILayout.Width(LABEL_SIZE));
			// On unparseable text TryParse sets value to 0, so clearing the field yields 0.
			int.TryParse(GUILayout.TextField(value.ToString(), GUILayout.Width(INPUT_SIZE)), out value);
		}
		GUILayout.EndHorizontal();
	}
}
