/*
 * Exercises the local store's DAOs and managers against the single database CoreDatabase sets up,
 * with every test in one xUnit collection so none overlaps another on that file. xUnit builds a
 * new instance per test, and the constructor empties the config, category, club and team tables,
 * so each fact starts from empty tables. Facts write through the DAOs or managers and read back
 * through them, while Rows counts raw table rows to tell a cleared flag from a deleted row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EltaTo.Core;
using Xunit;

namespace EltaTo.Tests.Core
{
    [Collection(CoreDatabaseCollection.Name)]
    public class LocalStoreTests
    {
        public LocalStoreTests(CoreDatabase db) => db.Clear();

        /// <summary>
        /// The pr argument is stored as ComunidadId, and orden defaults to 0.
        /// </summary>
        static Category Cat(int id, int pr, string name, int orden = 0) =>
            new Category { CategoriaId = id, ComunidadId = pr, Name = name, Orden = orden };

        /// <summary>
        /// Counts every row of the table, whatever its region or favourite flag, through the
        /// connection DatabaseConnector holds.
        /// </summary>
        static int Rows<T>() where T : new() => DatabaseConnector.Instance.GetConnection().Table<T>().Count();

        [Fact]
        public void CategoryFavourites_FlagOneRegionsRow_AndListByRegionThenOrder()
        {
            // Category 7 is stored twice, under regions 1 and 2, so SetFav has to pick the row by
            // id and region together.
            foreach (var c in new[] { Cat(7, 1, "Preferente", 2), Cat(7, 2, "Preferente Madrid"), Cat(3, 1, "Regional", 1), Cat(9, 0, "Segunda B", 5) })
                CategoryDAO.Create(c);

            CategoryDAO.SetFav(7, 2, true);
            CategoryDAO.SetFav(7, 1, true);
            CategoryDAO.SetFav(3, 1, true);
            CategoryDAO.SetFav(9, 0, true);
            // Clearing (7, 2) must leave (7, 1) flagged. Expected order is region then Orden:
            // Segunda B (region 0), Regional (region 1, Orden 1), Preferente (region 1, Orden 2);
            // all four rows remain, so unfavouriting clears a flag rather than deleting.
            CategoryDAO.SetFav(7, 2, false);

            Assert.Equal(new[] { "Segunda B", "Regional", "Preferente" }, CategoryDAO.GetFav().Select(c => c.Name));
            Assert.Equal(4, Rows<Category>());
        }

        [Fact]
        public void ClubFavourites_ListByRegionThenName()
        {
            ClubManager.Instance.RestoreClubs(new List<Club> {
                new Club { IdClub = 1, ComunidadId = 2, Name = "Atlético" }, new Club { IdClub = 2, ComunidadId = 1, Name = "Sporting" },
                new Club { IdClub = 3, ComunidadId = 1, Name = "Oviedo" }, new Club { IdClub = 4, ComunidadId = 1, Name = "Avilés" } }, 1);

            // Club 1 is flagged under region 2 and clubs 2 and 3 under region 1; clearing club 2
            // leaves Oviedo (region 1) ahead of Atlético (region 2), while Avilés was never
            // flagged. The count of 4 shows a restore for region 1 also kept the region-2 club.
            foreach (var id in new[] { 1, 2, 3 }) ClubDAO.SetFav(id, id == 1 ? 2 : 1, true);
            ClubDAO.SetFav(2, 1, false);

            Assert.Equal(new[] { "Oviedo", "Atlético" }, ClubDAO.GetFav().Select(c => c.Name));
            Assert.Equal(4, Rows<Club>());
        }

        [Fact]
        public void RestoreClubs_IgnoresAFailedDownload()
        {
            ClubManager.Instance.RestoreClubs(new List<Club> { new Club { IdClub = 1, ComunidadId = 1, Name = "Sporting" } }, 1);
            // A null list and an empty one both stand for a failed download, and the clubs stored
            // before must survive both.
            ClubManager.Instance.RestoreClubs(null, 1);
            ClubManager.Instance.RestoreClubs(new List<Club>(), 1);

            Assert.Equal(new[] { "Sporting" }, ClubDAO.GetAll(1).Select(c => c.Name));
        }

        [Fact]
        public void TeamFavourites_ListByRegionThenName_AndLeaveWithTheirClub()
        {
            var teams = new[] {
                new Team { IdEquipo = 1, ComunidadId = 2, ClubId = 5, Name = "Rayo B" }, new Team { IdEquipo = 2, ComunidadId = 1, ClubId = 6, Name = "Sporting B" },
                new Team { IdEquipo = 3, ComunidadId = 1, ClubId = 6, Name = "Sporting C" }, new Team { IdEquipo = 4, ComunidadId = 1, ClubId = 7, Name = "Avilés" } };
            foreach (var t in teams) TeamDAO.CreateFav(t);
            // Region 1 comes first, sorted by name (Avilés, Sporting B, Sporting C), then region
            // 2's Rayo B.
            Assert.Equal(new[] { "Avilés", "Sporting B", "Sporting C", "Rayo B" }, TeamDAO.GetFav().Select(t => t.Name));

            // Club 6 owns both Sporting teams, so this drops two favourites; RemoveFav then drops
            // Avilés, leaving only Rayo B.
            TeamDAO.RemoveFavFromClub(6);
            TeamDAO.RemoveFav(teams[3]);

            Assert.Equal(new[] { "Rayo B" }, TeamDAO.GetFav().Select(t => t.Name));
        }

        [Fact]
        public void CheckCategories_AddsNewAndDeletesGoneRows_KeepingTheRest()
        {
            foreach (var c in new[] { Cat(1, 1, "Preferente"), Cat(2, 1, "Regional") }) CategoryDAO.Create(c);
            CategoryDAO.SetFav(1, 1, true);
            var manager = new CategoryManager();
            int updates = 0;
            manager.CategoryListUpdated += (s, e) => updates++;
            // CheckCategories is non-public, so it is found by reflection; it takes the server
            // list, the stored list and the region.
            var check = typeof(CategoryManager).GetMethod("CheckCategories", BindingFlags.NonPublic | BindingFlags.Instance);
            var server = new List<Category> { Cat(1, 1, "Preferente"), Cat(4, 1, "Primera Regional", 1) };

            // The first call adds category 4 and deletes category 2; the second runs on identical
            // data, and the single update counted means the event is expected only when something
            // changes.
            check.Invoke(manager, new object[] { server, CategoryDAO.GetAll(1), 1 });
            check.Invoke(manager, new object[] { server, CategoryDAO.GetAll(1), 1 });

            var stored = CategoryDAO.GetAll(1);
            Assert.Equal(new[] { "Preferente", "Primera Regional" }, stored.Select(c => c.Name));
            // Preferente keeps its favourite flag although the server's copy lacks it, so rows on
            // both sides are left as stored.
            Assert.True(stored[0].Favourite);
            Assert.Equal(stored.Select(c => c.Name), manager.CurrentCategoryList.Select(c => c.Name));
            Assert.Equal(1, updates);
        }

        [Fact]
        public void Config_IsOneRowWithId1_CreatedOnFirstSave()
        {
            ConfigDAO.SaveRegistrationId("reg-1");
            ConfigDAO.SaveComunidadPr(8);

            var config = ConfigDAO.FirstOrDefault();
            Assert.Equal((1, "reg-1", 8), (config.Id, config.RegistrationID, config.CurrentComunidadPr));
            // Two different saves still leave one row, so the second updates the row the first
            // created.
            Assert.Equal(1, Rows<Config>());
        }

        [Fact]
        public void Region_DefaultsToAsturiasAndKeepsTheChosenOne()
        {
            ConfigDAO.SaveRegistrationId("reg-1");
            var manager = new ComunidadesManager();
            int changes = 0;
            manager.ChangedComunidad += (s, e) => changes++;

            Assert.Equal("Asturias", manager.CurrentComunidad.ComunidadName);
            // Reading the default region also stores its pr, 1, in the config row.
            Assert.Equal(1, ConfigDAO.FirstOrDefault().CurrentComunidadPr);

            var madrid = ComunidadesManager.ComunidadesArray.Single(c => c.ComunidadPr == 2);
            manager.SetComunidad(madrid);
            // Setting the same region twice raises ChangedComunidad once; a fresh manager then
            // reads Madrid back from the store.
            manager.SetComunidad(madrid);

            Assert.Equal(1, changes);
            Assert.Equal("Madrid", new ComunidadesManager().CurrentComunidad.ComunidadName);
        }

        [Fact]
        public void LoggedIn_OnlyAfterLaterEmailOrFacebook()
        {
            Assert.False(new LoginManager().IsSignedIn);
            ConfigDAO.SaveRegistrationId("reg-1");
            var registered = new LoginManager();
            // A stored registration id counts as signed in, but logged in and intro shown stay
            // false until set.
            Assert.True(registered.IsSignedIn && !registered.IsLoggedIn && !registered.IntroShown);

            registered.SetIntroShown(true);
            registered.SaveLaterClicked();
            // Fresh LoginManager instances read these flags, so both must have reached the
            // database.
            Assert.True(new LoginManager().IsLoggedIn && new LoginManager().IntroShown);

            foreach (Action signIn in new Action[] { () => ConfigDAO.SaveUserEmailInfo("usuario1", "u@example.com", "secreto"),
                                                     () => ConfigDAO.SaveFacebookInfo("Ana", "http://pic") })
            {
                // CreateFirst must leave a config row where neither sign-in path nor the later
                // choice counts as logged in.
                ConfigDAO.CreateFirst();
                Assert.False(new LoginManager().IsLoggedIn);
                signIn();
                Assert.True(new LoginManager().IsLoggedIn);
            }
        }

        [Fact]
        public void MatchMessage_RefusedWithinAMinuteOfTheLastOne()
        {
            ConfigDAO.SaveRegistrationId("reg-1");
            LoginManager.Instance.UpdateSendChatTimestamp();

            // The stored timestamp must fall within the last 30 seconds, so a message sent
            // straight after is refused with the one-minute text.
            Assert.InRange(ConfigDAO.FirstOrDefault().LastChatTimestamp, DateTime.Now.AddSeconds(-30), DateTime.Now);
            Assert.Equal("Debe esperar 1 minuto para volver a enviar un mensaje", MatchManager.Instance.AddMatchMessage("hola"));
        }
    }
}
