/*
 * Tests adding, renaming, deleting and changing categories through the UI commands, each test
 * starting on a phone whose password is already set. After each change the app is restarted and
 * the category names are read straight from App.ViewModel2. That way the tests check what was
 * stored as well as what is shown.
 */
using System.Linq;
using Xunit;

namespace Safehouse.Tests
{
    public class CategoryTests : PhoneTest
    {
        public CategoryTests()
        {
            SetPassword("abc");
        }

        private void AddCategory(string name)
        {
            // Fills the name box on the add-category page and submits it; the caller then checks
            // whether the page accepted or refused the name.
            Run("tap 添加分类", "type CategoryNameBox " + name, "tap AddCategorybtn");
        }

        private static string[] Categories()
        {
            // Names come back in the order of the view model's collection, which the Equal
            // assertions below compare position by position.
            return App.ViewModel2.AllContactCategories.Select(c => c.Name).ToArray();
        }

        [Fact]
        public void AddCategoryOpensItsPivotItemAndRefusesAnExistingName()
        {
            AddCategory("工作");
            string screen = Show();
            Assert.Contains("[0] 联系人\n  [1]* 工作", screen.Replace("\r", ""));
            AddCategory("工作");
            Assert.Contains("该分类名称已存在", Output.ToString());
            // A refused duplicate leaves the user on the AddCategory page instead of returning to
            // the pivot.
            Assert.StartsWith("== AddCategory", Show());
            Run("restart");
            Assert.Equal(new[] { "联系人", "工作" }, Categories());
        }

        [Fact]
        public void RenameCategoryRefusesAnExistingName()
        {
            AddCategory("工作");
            Run("tap 重命名分类", "type CategoryNewNameBox 联系人", "tap RenameCategorybtn");
            Assert.Contains("This category name already exists.", Output.ToString());
            Run("type CategoryNewNameBox 同事", "tap RenameCategorybtn");
            Assert.Contains("[1]* 同事", Show());
            Run("restart");
            Assert.Equal(new[] { "联系人", "同事" }, Categories());
        }

        [Fact]
        public void DeleteCategoryMovesItsContactsToTheDefault()
        {
            Run("tap 删除分类");
            // Deleting is refused while only the default category exists.
            Assert.Contains("无法删除默认分类", Output.ToString());
            AddCategory("工作");
            AddContact("Ann", "Alpha");
            Run("back");
            AddCategory("家庭");
            AddContact("Bob", "Beta");
            Run("back", "pivot 1");
            // Cancelling the confirmation keeps 工作 selected; only the ok answer deletes it.
            Run("answer cancel", "tap 删除分类");
            Assert.Contains("[1]* 工作", Show());
            Run("answer ok", "tap 删除分类");
            string screen = Show();
            Assert.DoesNotContain("工作", screen);
            Assert.Contains("[0] Alpha, Ann", screen);
            // Once 工作 is gone, 家庭 becomes pivot item 1, and deleting Bob there leaves only Ann.
            // Her stored CategoryId of 1 is the default category's, while the next test shows a
            // new category getting 2.
            Run("pivot 1", "item 0 删除");
            Assert.DoesNotContain("Beta", Show());
            Run("restart");
            Assert.Equal(new[] { "联系人", "家庭" }, Categories());
            Assert.Equal(1, App.ViewModel.AllSafehouseContacts.Single().CategoryId);
        }

        [Fact]
        public void ChangeCategoryMovesTheContactAndOpensItsNewCategory()
        {
            AddCategory("工作");
            Run("pivot 0");
            AddContact("Ann", "Alpha");
            Run("back");
            Run("item 0 更改分类");
            string screen = Show();
            Assert.Contains("TextBlock ContactNameBlock: Alpha, Ann", screen);
            Assert.Contains("TextBlock CategoryBlock: 联系人", screen);
            Run("pick listPicker 1", "tap 保存");
            screen = Show();
            Assert.Contains("[1]* 工作", screen);
            Assert.Contains("[0] Alpha, Ann", screen);
            Run("restart");
            Assert.Equal(2, App.ViewModel.AllSafehouseContacts.Single().CategoryId);
        }
    }
}
