// Stands in for the football web service (EltaToApiUrls): a small working replacement on 127.0.0.1 that computes its answers from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace EltaTo.FootballServer
{
	// Seed shapes (seed.json). Dates are days from the day the server starts ("dayOffset").
	class Seed
	{
		public List<Region> Regions = new List<Region> ();
		public List<Club> Clubs = new List<Club> ();
		public List<SeedUser> Users = new List<SeedUser> ();
		public List<SeedMsg> Messages = new List<SeedMsg> ();
	}

	class Region
	{
		public int Pr;
		public string Name;
		public List<Category> Categories = new List<Category> ();
	}

	class Category
	{
		public int Id, Orden, Pr;
		public string Name, Categoria = "", Grupo = "", Hora = "17:00";
		public List<string> Zonas = new List<string> ();
		public List<Jornada> Jornadas = new List<Jornada> ();
		[JsonIgnore] public List<Team> Teams = new List<Team> ();
		[JsonIgnore] public List<Game> Games = new List<Game> ();
	}

	class Jornada
	{
		[JsonPropertyName ("jornada")] public int Numero;
		public int DayOffset;
		public List<Partido> Partidos = new List<Partido> ();
	}

	class Partido
	{
		public int Id, Local, Visitante;
		public string Goles, Hora, Minuto;
	}

	class Club
	{
		public int IdClub, Pr;
		public string NombreClub, Escudo, Campo = "", Direccion = "", Cp = "", Localidad = "", Provincia = "", Telefono = "", Url = "", Twitter = "";
		public List<Team> Teams = new List<Team> ();
	}

	class Team
	{
		public int IdEquipo, CategoriaId;
		public string NombreEquipo;
		[JsonIgnore] public Club Club;
		[JsonIgnore] public Category Cat;
	}

	class SeedUser
	{
		public string Id, Name;
		public Dictionary<string, string> Picks = new Dictionary<string, string> ();
		public Dictionary<string, string> Porras = new Dictionary<string, string> ();
	}

	class SeedMsg
	{
		public int Partido, Tipo, DayOffset;
		public string User, Text, Hora;
	}

	// Run-time state.
	class Game
	{
		public int Id, Jornada;
		public Category Cat;
		public Team Home, Away;
		public DateTime Fecha;
		public string Hora, Minuto = "", Estado = "";
		public int GL = -1, GV = -1;
		public bool Finished { get { return Estado == "Finalizado"; } }
		public bool Live { get { return Estado == "En juego"; } }
	}

	class User
	{
		public int Id;
		public string Name = "", Foto = "", Email = "", Password = "";
		public HashSet<(string, int, int)> Favs = new HashSet<(string, int, int)> ();
	}

	class Msg
	{
		public string Author;
		public int Tipo;
		public string Text;
		public DateTime Time;
	}

	class Row
	{
		public Team T;
		public int W, D, L, GF, GC;
		public string Last = "";
		public int Played { get { return W + D + L; } }
		public int Pts { get { return W * 3 + D; } }
	}

	class HttpError : Exception
	{
		public int Status;
		public HttpError (int status, string message) : base (message) { Status = status; }
	}

	class Program
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly object Gate = new object ();
		static DateTime Today;
		static Seed seed;
		static Dictionary<int, Category> categories = new Dictionary<int, Category> ();
		static Dictionary<int, Club> clubs = new Dictionary<int, Club> ();
		static Dictionary<int, Team> teams = new Dictionary<int, Team> ();
		static Dictionary<int, Game> games = new Dictionary<int, Game> ();
		static Dictionary<string, User> users = new Dictionary<string, User> ();
		// Per match: registrationId -> "1"/"X"/"2", registrationId -> (home, away) guess, the wall.
		static Dictionary<int, Dictionary<string, string>> picks = new Dictionary<int, Dictionary<string, string>> ();
		static Dictionary<int, Dictionary<string, (int, int)>> porras = new Dictionary<int, Dictionary<string, (int, int)>> ();
		static Dictionary<int, List<Msg>> walls = new Dictionary<int, List<Msg>> ();
		static bool log;

		static int Main (string[] args)
		{
			int port = args.Length > 0 ? int.Parse (args [0], Inv) : 5080;
			log = args.Contains ("--log");
			string seedPath = args.Skip (1).FirstOrDefault (a => !a.StartsWith ("--")) ?? Path.Combine (AppContext.BaseDirectory, "seed.json");
			Today = DateTime.Today;
			Load (File.ReadAllText (seedPath));

			var listener = new HttpListener ();
			string prefix = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add (prefix);
			try
			{
				listener.Start ();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine ("cannot listen on " + prefix + ": " + e.Message);
				return 1;
			}
			Console.WriteLine ("listening on " + prefix);
			while (true)
			{
				var ctx = listener.GetContext ();
				ThreadPool.QueueUserWorkItem (_ => Serve (ctx));
			}
		}

		// ---- seed ----

		static void Load (string json)
		{
			seed = JsonSerializer.Deserialize<Seed> (json, new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
			foreach (var r in seed.Regions)
			{
				foreach (var c in r.Categories)
				{
					c.Pr = r.Pr;
					categories.Add (c.Id, c);
				}
			}
			foreach (var club in seed.Clubs)
			{
				if (string.IsNullOrEmpty (club.Escudo))
				{
					club.Escudo = "escudos/" + club.IdClub + ".png";
				}
				clubs.Add (club.IdClub, club);
				foreach (var t in club.Teams)
				{
					t.Club = club;
					t.Cat = categories [t.CategoriaId];
					t.Cat.Teams.Add (t);
					teams.Add (t.IdEquipo, t);
				}
			}
			foreach (var c in categories.Values)
			{
				foreach (var j in c.Jornadas)
				{
					foreach (var p in j.Partidos)
					{
						var g = new Game {
							Id = p.Id, Jornada = j.Numero, Cat = c, Home = teams [p.Local], Away = teams [p.Visitante],
							Fecha = Today.AddDays (j.DayOffset), Hora = p.Hora ?? c.Hora
						};
						if (!string.IsNullOrEmpty (p.Goles))
						{
							var s = p.Goles.Split ('-');
							g.GL = int.Parse (s [0], Inv);
							g.GV = int.Parse (s [1], Inv);
						}
						// A past match with a score is over, today's with a score is being played,
						// a past one without a score was put off.
						if (g.Fecha < Today)
						{
							g.Estado = g.GL >= 0 ? "Finalizado" : "Aplazado";
						}
						else if (g.Fecha == Today && g.GL >= 0)
						{
							g.Estado = "En juego";
							g.Minuto = p.Minuto ?? "";
						}
						c.Games.Add (g);
						games.Add (g.Id, g);
					}
				}
				c.Games = Chrono (c.Games);
			}
			foreach (var su in seed.Users)
			{
				var u = GetUser (su.Id);
				u.Name = su.Name ?? "";
				foreach (var kv in su.Picks)
				{
					Slot (picks, int.Parse (kv.Key, Inv)) [su.Id] = kv.Value;
				}
				foreach (var kv in su.Porras)
				{
					var s = kv.Value.Split ('-');
					Slot (porras, int.Parse (kv.Key, Inv)) [su.Id] = (int.Parse (s [0], Inv), int.Parse (s [1], Inv));
				}
			}
			foreach (var m in seed.Messages)
			{
				Wall (m.Partido).Add (new Msg {
					Author = m.User, Tipo = m.Tipo, Text = m.Text,
					Time = Today.AddDays (m.DayOffset) + TimeSpan.Parse (m.Hora, Inv)
				});
			}
		}

		static Dictionary<string, T> Slot<T> (Dictionary<int, Dictionary<string, T>> map, int id)
		{
			if (!map.TryGetValue (id, out var d))
			{
				map [id] = d = new Dictionary<string, T> ();
			}
			return d;
		}

		static List<Msg> Wall (int id)
		{
			if (!walls.TryGetValue (id, out var w))
			{
				walls [id] = w = new List<Msg> ();
			}
			return w;
		}

		static User GetUser (string rid)
		{
			if (!users.TryGetValue (rid, out var u))
			{
				users [rid] = u = new User { Id = users.Count + 1 };
			}
			return u;
		}

		static List<Game> Chrono (IEnumerable<Game> list)
		{
			return list.OrderBy (g => g.Fecha).ThenBy (g => g.Hora, StringComparer.Ordinal).ThenBy (g => g.Id).ToList ();
		}

		// ---- HTTP ----

		static void Serve (HttpListenerContext ctx)
		{
			int status = 200;
			string body;
			string type = "application/json; charset=utf-8";
			string raw = ctx.Request.RawUrl ?? "/";
			try
			{
				int qm = raw.IndexOf ('?');
				string path = qm < 0 ? raw : raw.Substring (0, qm);
				string script = path.Substring (path.LastIndexOf ('/') + 1);
				var q = ParseQuery (qm < 0 ? "" : raw.Substring (qm + 1));
				if (ctx.Request.HasEntityBody) // a form body (the sign-up's password) adds its fields; '+' is a space there
				{
					foreach (var field in ParseQuery (new StreamReader (ctx.Request.InputStream).ReadToEnd ().Replace ("+", "%20")))
						q [field.Key] = field.Value;
				}
				object answer;
				lock (Gate)
				{
					answer = Handle (script, q);
				}
				if (answer is string text)
				{
					body = text;
					type = "text/plain; charset=utf-8";
				}
				else
				{
					body = JsonSerializer.Serialize (answer, Out);
				}
			}
			catch (HttpError e)
			{
				status = e.Status;
				body = JsonSerializer.Serialize (new { error = e.Message }, Out);
			}
			catch (Exception e)
			{
				status = 500;
				body = JsonSerializer.Serialize (new { error = e.Message }, Out);
			}
			if (log)
			{
				Console.Error.WriteLine (status + " " + (ctx.Request.HttpMethod == "GET" ? "" : ctx.Request.HttpMethod + " ") + raw);
			}
			try
			{
				var bytes = Encoding.UTF8.GetBytes (body);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write (bytes, 0, bytes.Length);
				ctx.Response.Close ();
			}
			catch (Exception)
			{
			}
		}

		// Splits on '&' and skips the empty pieces the client's "&&" leaves; values are
		// percent-decoded, '+' stays a '+' (the client escapes with Uri.EscapeDataString).
		static Dictionary<string, string> ParseQuery (string query)
		{
			var q = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			foreach (var part in query.Split ('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf ('=');
				string key = Uri.UnescapeDataString (eq < 0 ? part : part.Substring (0, eq));
				q [key] = eq < 0 ? "" : Uri.UnescapeDataString (part.Substring (eq + 1));
			}
			return q;
		}

		static int Int (Dictionary<string, string> q, string name)
		{
			if (!q.TryGetValue (name, out var s) || !int.TryParse (s, NumberStyles.Integer, Inv, out int v))
			{
				throw new HttpError (400, "missing or bad parameter " + name);
			}
			return v;
		}

		static string Str (Dictionary<string, string> q, string name)
		{
			return q.TryGetValue (name, out var s) ? s : "";
		}

		static T Find<T> (Dictionary<int, T> map, int id, string what)
		{
			if (!map.TryGetValue (id, out var v))
			{
				throw new HttpError (404, "unknown " + what + " " + id);
			}
			return v;
		}

		static object Handle (string script, Dictionary<string, string> q)
		{
			// An empty or missing registrationId is an anonymous user: stored under "", never
			// shown anything as its own.
			string rid = Str (q, "registrationId");
			switch (script)
			{
			case "appGetCategories.php":
				{
					int pr = Region (q);
					return categories.Values.Where (c => c.Pr == pr).OrderBy (c => c.Orden).ThenBy (c => c.Id).Select (CategoryJson).ToList ();
				}
			case "appGetClubs.php":
				{
					int pr = Region (q);
					return clubs.Values.Where (c => c.Pr == pr).OrderBy (c => c.NombreClub, StringComparer.Ordinal)
						.Select (c => new { comunidadId = c.Pr, idclub = c.IdClub, nombreclub = c.NombreClub, escudo = c.Escudo }).ToList ();
				}
			case "appGetCategoryInfo2.php":
				return CategoryInfo (Find (categories, Int (q, "categoria"), "categoria"));
			case "appGetClubInfo.php":
				return ClubInfo (Find (clubs, Int (q, "club"), "club"));
			case "appGetTeamInfo.php":
				return TeamInfo (Find (teams, Int (q, "equipo"), "equipo"));
			case "appGetMatchInfo2.php":
				return MatchInfo (Find (games, Int (q, "idjornadas"), "partido"), rid);
			case "appGetPartidosFavHoy.php":
				return MatchToday (rid);
			case "appGetMatchMessages.php":
				return WallJson (Find (games, Int (q, "partido"), "partido").Id, rid);
			case "appAddMatchMessage.php":
				{
					var g = Find (games, Int (q, "partido"), "partido");
					string text = Str (q, "message").Trim ();
					if (text.Length > 0)
					{
						GetUser (rid);
						Wall (g.Id).Add (new Msg { Author = rid, Text = text, Time = DateTime.Now });
					}
					return WallJson (g.Id, rid);
				}
			case "appNewRegistrationId.php":
				GetUser (rid);
				return "OK";
			case "appNewUserDetails.php":
				{
					var u = GetUser (rid);
					u.Name = Str (q, "userName");
					u.Foto = Str (q, "userFotoUrl");
					return "OK";
				}
			case "appNewUserMailDetails.php":
				{
					var u = GetUser (rid);
					u.Name = Str (q, "userName");
					u.Email = Str (q, "email");
					u.Password = Str (q, "password");
					return "OK";
				}
			case "appAddFavCategory.php":
			case "appRemoveFavCategory.php":
				return Fav (rid, "categoria", Find (categories, Int (q, "categoria"), "categoria").Id, q, script);
			case "appAddFavClub.php":
			case "appRemoveFavClub.php":
				return Fav (rid, "club", Find (clubs, Int (q, "club"), "club").IdClub, q, script);
			case "appAddFavTeam.php":
			case "appRemoveFavTeam.php":
				return Fav (rid, "equipo", Find (teams, Int (q, "equipo"), "equipo").IdEquipo, q, script);
			case "appAddPronostico.php":
				{
					var g = Open (Find (games, Int (q, "partido"), "partido"));
					string pick = Str (q, "pronostico");
					if (pick != "1" && pick != "X" && pick != "2")
					{
						throw new HttpError (400, "pronostico must be 1, X or 2");
					}
					GetUser (rid);
					Slot (picks, g.Id) [rid] = pick;
					return PronosticosJson (g, rid);
				}
			case "appAddPorra.php":
				{
					var g = Open (Find (games, Int (q, "partido"), "partido"));
					int l = Int (q, "porralocal"), v = Int (q, "porravisitante");
					if (l < 0 || l > 99 || v < 0 || v > 99)
					{
						throw new HttpError (400, "porra out of range");
					}
					GetUser (rid);
					Slot (porras, g.Id) [rid] = (l, v);
					return PronosticosJson (g, rid);
				}
			}
			throw new HttpError (404, "no such script " + script);
		}

		static int Region (Dictionary<string, string> q)
		{
			int pr = Int (q, "pr");
			if (pr < 0 || pr > 10)
			{
				throw new HttpError (404, "unknown pr " + pr);
			}
			return pr;
		}

		// Predictions close at the start of the match day, as the app's own gating does.
		static Game Open (Game g)
		{
			if (g.Fecha <= Today)
			{
				throw new HttpError (409, "predictions for match " + g.Id + " are closed");
			}
			return g;
		}

		// Favourites are kept as (kind, id, pr); adding or removing twice changes nothing.
		static string Fav (string rid, string kind, int id, Dictionary<string, string> q, string script)
		{
			var favs = GetUser (rid).Favs;
			var key = (kind, id, Int (q, "pr"));
			if (script.StartsWith ("appAdd", StringComparison.Ordinal))
			{
				favs.Add (key);
			}
			else
			{
				favs.Remove (key);
			}
			return "OK";
		}

		// ---- answers ----

		static object CategoryJson (Category c)
		{
			return new { id = c.Id, name = c.Name, categoria = c.Categoria, grupo = c.Grupo, orden = c.Orden, comunidadId = c.Pr };
		}

		static object TeamJson (Team t)
		{
			return new {
				idequipo = t.IdEquipo, nombreequipo = t.NombreEquipo, nombrecategoria = t.Cat.Name, comunidadId = t.Cat.Pr,
				categoriaId = t.Cat.Id, clubId = t.Club.IdClub, esc = t.Club.Escudo
			};
		}

		static object MatchJson (Game g)
		{
			return new {
				partidoId = g.Id, comunidadPr = g.Cat.Pr, categoriaId = g.Cat.Id, jornada = g.Jornada,
				fecha = g.Fecha.ToString ("dd-MM-yyyy", Inv), hora = g.Hora,
				local = g.Home.NombreEquipo, visitante = g.Away.NombreEquipo, esclocal = g.Home.Club.Escudo, escvisitante = g.Away.Club.Escudo,
				rlocal = g.GL >= 0 ? g.GL.ToString (Inv) : "", rvisitante = g.GV >= 0 ? g.GV.ToString (Inv) : "",
				campo = g.Home.Club.Campo, estado = g.Estado, minuto = g.Minuto,
				numcomentarios = walls.TryGetValue (g.Id, out var w) ? w.Count : 0
			};
		}

		static List<object> MatchList (IEnumerable<Game> list)
		{
			return list.Select (MatchJson).ToList ();
		}

		// Standings of a category from its finished matches (all, or only those before a date):
		// 3 points a win, 1 a draw; ties go on goal difference, then goals for, then name.
		static List<Row> Standings (Category c, DateTime before)
		{
			var rows = c.Teams.ToDictionary (t => t.IdEquipo, t => new Row { T = t });
			foreach (var g in c.Games.Where (g => g.Finished && g.Fecha < before))
			{
				Tally (rows [g.Home.IdEquipo], g.GL, g.GV);
				Tally (rows [g.Away.IdEquipo], g.GV, g.GL);
			}
			return rows.Values.OrderByDescending (r => r.Pts).ThenByDescending (r => r.GF - r.GC).ThenByDescending (r => r.GF)
				.ThenBy (r => r.T.NombreEquipo, StringComparer.Ordinal).ToList ();
		}

		static void Tally (Row r, int gf, int gc)
		{
			r.GF += gf;
			r.GC += gc;
			if (gf > gc)
			{
				r.W++;
			}
			else if (gf == gc)
			{
				r.D++;
			}
			else
			{
				r.L++;
			}
			r.Last += gf > gc ? "G" : gf == gc ? "E" : "P";
		}

		static string LastFive (Row r)
		{
			return r.Last.Length > 5 ? r.Last.Substring (r.Last.Length - 5) : r.Last;
		}

		static List<object> TableJson (Category c, params Team[] selected)
		{
			var rows = Standings (c, DateTime.MaxValue);
			return rows.Select ((r, i) => (object)new {
				situacion = i < c.Zonas.Count ? c.Zonas [i] ?? "" : "",
				enjuego = c.Games.Any (g => g.Live && (g.Home == r.T || g.Away == r.T)) ? "1" : "",
				puesto = (i + 1).ToString (Inv), esc = r.T.Club.Escudo, equipo = r.T.NombreEquipo,
				puntos = r.Pts.ToString (Inv), jugados = r.Played.ToString (Inv), ganados = r.W.ToString (Inv),
				empatados = r.D.ToString (Inv), perdidos = r.L.ToString (Inv), gfavor = r.GF.ToString (Inv), gcontra = r.GC.ToString (Inv),
				ultpartidos = LastFive (r), selected = selected.Contains (r.T)
			}).ToList ();
		}

		// Row of the fixtures list (with the app's date-header rows) where the current matchday
		// starts: the header of its first match. 0 when that is the top or nothing is to come.
		static int Contador (List<Game> list)
		{
			var next = list.FirstOrDefault (g => g.Fecha >= Today);
			if (next == null)
			{
				return 0;
			}
			int row = 0;
			DateTime? last = null;
			foreach (var g in list)
			{
				bool header = g.Fecha != last;
				if (g.Jornada == next.Jornada)
				{
					return row;
				}
				row += header ? 2 : 1;
				last = g.Fecha;
			}
			return 0;
		}

		static List<Game> TeamGames (Team t)
		{
			return t.Cat.Games.Where (g => g.Home == t || g.Away == t).ToList ();
		}

		static object CategoryInfo (Category c)
		{
			var ranking = new Dictionary<string, int> ();
			foreach (var g in c.Games)
			{
				if (!porras.TryGetValue (g.Id, out var guesses))
				{
					continue;
				}
				foreach (var kv in guesses)
				{
					ranking.TryGetValue (kv.Key, out int pts);
					ranking [kv.Key] = pts + (g.Finished ? PorraPoints (kv.Value, g) : 0);
				}
			}
			return new {
				Clasificacion = TableJson (c),
				Calendario = MatchList (c.Games),
				Contador = Contador (c.Games),
				Equipos = c.Teams.OrderBy (t => t.NombreEquipo, StringComparer.Ordinal).Select (TeamJson).ToList (),
				PtsPorra = ranking.Select (kv => new { name = NameOf (kv.Key), pts = kv.Value })
					.OrderByDescending (x => x.pts).ThenBy (x => x.name, StringComparer.Ordinal)
					.Select (x => new { userName = x.name, puntos = x.pts.ToString (Inv) }).ToList ()
			};
		}

		// Porra scoring: 3 points for the exact score, 1 for the right outcome.
		static int PorraPoints ((int, int) guess, Game g)
		{
			if (guess.Item1 == g.GL && guess.Item2 == g.GV)
			{
				return 3;
			}
			return Math.Sign (guess.Item1 - guess.Item2) == Math.Sign (g.GL - g.GV) ? 1 : 0;
		}

		static string NameOf (string rid)
		{
			return users.TryGetValue (rid, out var u) && u.Name.Length > 0 ? u.Name : "Anónimo";
		}

		static object ClubInfo (Club club)
		{
			// Grouped by category: the club's own region first, then by the category's order.
			var list = club.Teams.OrderBy (t => t.Cat.Pr == club.Pr ? 0 : 1).ThenBy (t => t.Cat.Pr).ThenBy (t => t.Cat.Orden).ThenBy (t => t.IdEquipo);
			return new {
				ClubInfo = new {
					direccion = club.Direccion, cp = club.Cp, localidad = club.Localidad, provincia = club.Provincia,
					telefono = club.Telefono, url = club.Url, twitter = club.Twitter
				},
				Equipos = list.Select (TeamJson).ToList ()
			};
		}

		static object TeamInfo (Team t)
		{
			var own = TeamGames (t);
			var row = Standings (t.Cat, DateTime.MaxValue).First (r => r.T == t);
			return new {
				Clasificacion = TableJson (t.Cat, t),
				Calendario = MatchList (own),
				Contador = Contador (own),
				TeamInfo = new {
					nombreequipo = t.NombreEquipo, escudo = t.Club.Escudo, categoriaId = t.Cat.Id,
					nombrecategoria = t.Cat.Name, prcategoria = t.Cat.Pr, ultimoscinco = LastFive (row)
				}
			};
		}

		static object MatchInfo (Game g, string rid)
		{
			// The "previo" block: the table as it stood before this match's day.
			var before = Standings (g.Cat, g.Fecha);
			int ph = before.FindIndex (r => r.T == g.Home), pa = before.FindIndex (r => r.T == g.Away);
			var p = Pronosticos (g, rid);
			return new {
				Clasificacion = TableJson (g.Cat, g.Home, g.Away),
				CalendarioLocal = MatchList (TeamGames (g.Home)),
				CalendarioVisitante = MatchList (TeamGames (g.Away)),
				MatchInfo = new {
					previoPosicionLocal = ph + 1, previoPosicionVisitante = pa + 1,
					previoGFLocal = before [ph].GF, previoGFVisitante = before [pa].GF,
					previoGCLocal = before [ph].GC, previoGCVisitante = before [pa].GC,
					ultimoscincolocal = LastFive (before [ph]), ultimoscincovisitante = LastFive (before [pa]),
					pronostico = OwnPick (g, rid),
					p.pronostico1, p.pronosticoX, p.pronostico2, p.porralocal, p.porravisitante
				}
			};
		}

		static string OwnPick (Game g, string rid)
		{
			return rid.Length > 0 && picks.TryGetValue (g.Id, out var d) && d.TryGetValue (rid, out var s) ? s : "";
		}

		// Percentages of all users' 1X2 picks (largest remainder, so they add up to 100). While
		// voting is open they are 0/0/0 for a user who has not voted, so both match tabs keep
		// their voting tiles.
		static (int pronostico1, int pronosticoX, int pronostico2, int porralocal, int porravisitante) Pronosticos (Game g, string rid)
		{
			var pct = new int[3];
			picks.TryGetValue (g.Id, out var all);
			if (all != null && all.Count > 0 && (g.Fecha <= Today || OwnPick (g, rid).Length > 0))
			{
				var counts = new[] { "1", "X", "2" }.Select (k => all.Values.Count (v => v == k)).ToArray ();
				var exact = counts.Select (n => n * 100.0 / all.Count).ToArray ();
				for (int i = 0; i < 3; i++)
				{
					pct [i] = (int)Math.Floor (exact [i]);
				}
				foreach (int i in Enumerable.Range (0, 3).OrderByDescending (i => exact [i] - pct [i]).ThenBy (i => i).Take (100 - pct.Sum ()))
				{
					pct [i]++;
				}
			}
			var guess = (-1, -1);
			if (rid.Length > 0 && porras.TryGetValue (g.Id, out var d) && d.TryGetValue (rid, out var pg))
			{
				guess = pg;
			}
			return (pct [0], pct [1], pct [2], guess.Item1, guess.Item2);
		}

		static object PronosticosJson (Game g, string rid)
		{
			var p = Pronosticos (g, rid);
			return new { p.pronostico1, p.pronosticoX, p.pronostico2, p.porralocal, p.porravisitante };
		}

		static List<object> WallJson (int id, string rid)
		{
			return Wall (id).OrderBy (m => m.Time).Select (m => (object)new {
				usuarioId = m.Tipo != 1 && m.Author != null && users.TryGetValue (m.Author, out var a) ? a.Id : 0,
				usuarioName = m.Tipo == 1 ? "EltaTo" : NameOf (m.Author ?? ""),
				usuarioFotoUrl = m.Author != null && users.TryGetValue (m.Author, out var u) ? u.Foto : "",
				msgpropio = m.Tipo != 1 && rid.Length > 0 && m.Author == rid,
				msgtext = m.Text, tipo = m.Tipo,
				msgtimestamp = m.Time.ToString ("yyyy-MM-dd HH:mm:ss", Inv)
			}).ToList ();
		}

		// Today's matches in the user's favourite categories, of teams of favourite clubs and of
		// favourite teams.
		static object MatchToday (string rid)
		{
			var favs = users.TryGetValue (rid, out var u) ? u.Favs : new HashSet<(string, int, int)> ();
			var today = Chrono (games.Values.Where (g => g.Fecha == Today));
			Func<string, int, bool> has = (kind, id) => favs.Any (f => f.Item1 == kind && f.Item2 == id);
			return new {
				FavCategorias = MatchList (today.Where (g => has ("categoria", g.Cat.Id))),
				FavClubs = MatchList (today.Where (g => has ("club", g.Home.Club.IdClub) || has ("club", g.Away.Club.IdClub))),
				FavEquipos = MatchList (today.Where (g => has ("equipo", g.Home.IdEquipo) || has ("equipo", g.Away.IdEquipo)))
			};
		}
	}
}
