// Namespaces that src only imports (BuildingTutorial, KingMoneyTutor, QuestShop, ResourceCard, ResourcePanel, ResourceShop).
namespace Network { }
namespace LostAndCoin { }
namespace Assets.Scripts.Extensions { }
