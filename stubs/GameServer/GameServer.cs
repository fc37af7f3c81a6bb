// Stand-in for the game's web server: school search, player scores and rankings, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    /// <summary>One school of schools.json, in the shape /pdde-ws/escola/lista answers.</summary>
    public record School(int Id, string Nome, int Inep, string MunicipioNome, string MunicipioEstadoSigla, int NumEstudantes);

    /// <summary>A player, kept by CPF; Score sums every score sent, NumScores counts them.</summary>
    public class User
    {
        public string Cpf, Nome, Email;
        public int Id, EscolaId, Score, NumScores;
    }

    /// <summary>
    /// HTTP server on 127.0.0.1. Start(0) picks a free port; Port and BaseUrl tell which.
    /// Every answer is JSON; unknown paths get 404, wrong methods 405, unreadable bodies 400.
    /// </summary>
    public sealed class GameServer : IDisposable
    {
        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions
            { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly List<School> schools;
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly object gate = new object();
        HttpListener listener;
        Task loop;

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public IReadOnlyList<School> Schools => schools;
        /// <summary>Called with one line per request ("PUT /pdde-ws/usuario/manter -> 200"), if set.</summary>
        public Action<string> Log { get; set; }

        /// <param name="schoolsFile">defaults to schools.json beside this assembly</param>
        public GameServer(string schoolsFile = null)
        {
            schoolsFile ??= Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "schools.json");
            schools = JsonSerializer.Deserialize<List<School>>(File.ReadAllText(schoolsFile), JsonOut);
        }

        /// <summary>Starts listening; port 0 means any free port. Returns the port.</summary>
        public int Start(int port = 0)
        {
            if (listener != null) throw new InvalidOperationException("already started");
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listener = l;
            Port = port;
            loop = Task.Run(() => Loop(l));
            return port;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            loop.Wait(2000);
        }

        public void Dispose() => Stop();

        async Task Loop(HttpListener l)
        {
            try { while (true) { HttpListenerContext ctx = await l.GetContextAsync(); _ = Task.Run(() => Handle(ctx)); } }
            catch (Exception) { } // closed by Stop
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            int status;
            object body;
            try { (status, body) = Route(req); }
            catch (JsonException e) { (status, body) = (400, Error("JSON inválido: " + e.Message)); }
            catch (Exception e) { (status, body) = (500, Error(e.Message)); }
            Log?.Invoke(req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status);
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body, JsonOut);
            var res = ctx.Response;
            res.StatusCode = status;
            res.ContentType = "application/json; charset=utf-8";
            try { res.Close(bytes, false); } catch (Exception) { } // client went away
        }

        static object Error(string message) => new { erro = message };

        (int, object) Route(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            string want = path switch
            {
                "/pdde-ws/escola/lista" => "POST",
                "/pdde-ws/usuario/manter" => "PUT",
                "/bins/ws020" or "/ranking-ws/usuario/score/lista" or "/ranking-ws/escola/score/lista" => "GET",
                _ => null,
            };
            if (want == null) return (404, Error("não encontrado: " + path));
            if (req.HttpMethod != want) return (405, Error("use " + want + " em " + path));

            if (path == "/bins/ws020") return (200, LegacyList());
            if (path == "/pdde-ws/escola/lista") return (200, SearchSchools(Str(ReadBody(req), "nome", false)));
            if (path == "/pdde-ws/usuario/manter") return (200, Keep(ReadBody(req)));

            int count = int.MaxValue;
            string registros = req.QueryString["registros"];
            if (registros != null && (!int.TryParse(registros, out count) || count < 0))
                return (400, Error("registros deve ser um número >= 0"));
            return (200, path.StartsWith("/ranking-ws/usuario") ? TopUsers(count) : TopSchools(count));
        }

        static JsonElement ReadBody(HttpListenerRequest req)
        {
            using var reader = new StreamReader(req.InputStream, Encoding.UTF8);
            JsonElement root = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
            if (root.ValueKind != JsonValueKind.Object) throw new JsonException("o corpo deve ser um objeto");
            return root;
        }

        static string Str(JsonElement o, string name, bool required)
        {
            if (!o.TryGetProperty(name, out JsonElement v) || v.ValueKind == JsonValueKind.Null)
                return required ? throw new JsonException("falta \"" + name + "\"") : "";
            if (v.ValueKind != JsonValueKind.String) throw new JsonException("\"" + name + "\" deve ser texto");
            return v.GetString();
        }

        static int Int(JsonElement o, string name)
        {
            if (o.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i))
                return i;
            throw new JsonException("\"" + name + "\" deve ser um número inteiro");
        }

        /// <summary>POST /pdde-ws/escola/lista: schools whose name contains the text, ignoring case.</summary>
        List<School> SearchSchools(string text) =>
            schools.Where(s => s.Nome.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();

        /// <summary>GET /bins/ws020 (RemoteSchool.SearchTest): every school; the game filters and keeps 5.</summary>
        object LegacyList() =>
            new { escolas = schools.Select(s => new { uf = s.MunicipioEstadoSigla, alunos = s.NumEstudantes, codigo = s.Inep, nomeDaEscola = s.Nome }) };

        /// <summary>PUT /pdde-ws/usuario/manter: adds the score to the user with that CPF.</summary>
        object Keep(JsonElement body)
        {
            string cpf = Str(body, "cpf", true);
            if (cpf.Length == 0) throw new JsonException("\"cpf\" vazio");
            string nome = Str(body, "nome", false), email = Str(body, "email", false);
            int escolaId = Int(body, "escolaId"), score = Int(body, "score");
            lock (gate)
            {
                if (!users.TryGetValue(cpf, out User u)) users[cpf] = u = new User { Id = users.Count + 1, Cpf = cpf };
                (u.Nome, u.Email, u.EscolaId) = (nome, email, escolaId);
                u.Score += score;
                u.NumScores++;
                return UserJson(u, RankedUsers().IndexOf(u) + 1);
            }
        }

        List<User> RankedUsers() => users.Values.OrderByDescending(u => u.Score).ThenBy(u => u.Id).ToList();

        static object UserJson(User u, int posicao) =>
            new { u.Id, u.Nome, u.Cpf, u.Email, u.EscolaId, u.Score, u.NumScores, Posicao = posicao };

        /// <summary>GET /ranking-ws/usuario/score/lista: best users first (ties: who came first).</summary>
        object TopUsers(int count)
        {
            lock (gate) return RankedUsers().Take(count).Select((u, i) => UserJson(u, i + 1)).ToList();
        }

        /// <summary>
        /// GET /ranking-ws/escola/score/lista: schools with at least one user, by the sum of their users'
        /// scores. numScores sums the users' plays; numEstudantes counts the school's users (UIRanking
        /// shows it under "JOGADORES").
        /// </summary>
        object TopSchools(int count)
        {
            lock (gate)
                return schools
                    .Select(s => (s, mine: users.Values.Where(u => u.EscolaId == s.Id).ToList()))
                    .Where(x => x.mine.Count > 0)
                    .Select(x => new
                    {
                        x.s.Id, x.s.Nome, x.s.Inep,
                        Score = x.mine.Sum(u => u.Score),
                        NumScores = x.mine.Sum(u => u.NumScores),
                        NumEstudantes = x.mine.Count,
                    })
                    .OrderByDescending(x => x.Score).ThenBy(x => x.Id)
                    .Take(count).ToList();
        }
    }
}
