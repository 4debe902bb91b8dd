/*
 * Holds the display text for collectible items as six static, read-only string tables, one per
 * rank: D, C, B, A, S and H. Each entry packs a header and a one-sentence description separated by
 * a single newline, in the form "Rank X No.NNN name", newline, description. Entries are listed in
 * number order with no gaps, so the item numbered N sits at index N - 1 of its rank's array. The
 * struct has no instance state; everything is reached through the static fields.
 */
using UnityEngine;

namespace GALVETIX
{
/// <summary>
/// Serves only as a holder for static fields; it declares no instance members. It has no access
/// modifier, so it is internal to its assembly.
/// </summary>
struct CollectionInfo
{
	/// <summary>
	/// Rank D table with 60 entries: index 0 is No.001 and index 59 is No.060. readonly fixes only
	/// the array reference, so its elements can still be reassigned, and any write changes the text
	/// for every reader.
	/// </summary>
	public static readonly string[] rankDInfo =
	{
		"Rank D No.001 컵\n음료를 담아먹는 파란 컵.",
		"Rank D No.002 베개\n숙면에 필요한 베개.",
		"Rank D No.003 양말\n냄새 안 나는 양말.",
		"Rank D No.004 청바지\n찢어진 청바지.",
		"Rank D No.005 속옷\n누군가 입었던 것 같은 속옷.",
		"Rank D No.006 밥그릇\n밥을 담을 수 있는 그릇.",
		"Rank D No.007 티셔츠\n'4'가 새겨진 티셔츠.",
		"Rank D No.008 신발\n더워 보이는 신발.",
		"Rank D No.009 백팩\n등에 메는 가방.",
		"Rank D No.010 열쇠\n무언가를 열 수 있는 열쇠.",
		
		"Rank D No.011 씨앗\n생명의 씨앗.",
		"Rank D No.012 삽\n삽질할 때 쓴다.",
		"Rank D No.013 화분\n식물이 잘 자랄 것 같은 화분.",
		"Rank D No.014 우산\n알록달록 우산.",
		"Rank D No.015 휴지\n화장실 필수품.",
		"Rank D No.016 자석\n쓸 일이 잘 없는 자석.",
		"Rank D No.017 연필\n지우개가 달린 연필.",
		"Rank D No.018 슬리퍼\n세상에서 제일 편한 슬리퍼.",
		"Rank D No.019 고무장갑\n습진방지 설거지 필수품.",
		"Rank D No.020 식칼\n음식을 썰 때만 사용하자.",
		
		"Rank D No.021 빗자루\n솔이 튼튼한 빗자루.",
		"Rank D No.022 주전자\n물 끓일 때 유용하다.",
		"Rank D No.023 전구\n반짝반짝 전구.",
		"Rank D No.024 칫솔\n칫솔모가 벌어지면 교체해야 한다.",
		"Rank D No.025 치약\n제발 중간부터 짜지 마.",
		"Rank D No.026 쓰레기통\n쓰레기는 쓰레기통에.",
		"Rank D No.027 의자\n안 편해 보이는 의자.",
		"Rank D No.028 립스틱\n분홍립스틱.",
		"Rank D No.029 달력\n빠르게 넘어가는 달력.",
		"Rank D No.030 빗\n머리가 자라날 것 같은 빗.",

		"Rank D No.031 모자\n머리 안 감았을 때 쓰는 것.",
		"Rank D No.032 볼펜\n잘 써지는 볼펜.",
		"Rank D No.033 캔\n빈 깡통이다.",
		"Rank D No.034 프라이팬\n셰프가 된 듯한 기분.",
		"Rank D No.035 야구공\n얼굴을 향해 던지지 말자.",
		"Rank D No.036 꽃다발\n받아 보고 싶은 꽃다발.",
		"Rank D No.037 사과\n사과는 아침에 먹는 것이 좋다.",
		"Rank D No.038 알\n이상한 알.",
		"Rank D No.039 주사위\n그냥 주사위.",
		"Rank D No.040 사탕\n달콤한 사탕.",

		"Rank D No.041 면도기\n일회용 면도기.",
		"Rank D No.042 지우개\n다 쓰기 전에 잃어버리는 것.",
		"Rank D No.043 필통\n학용품을 담을 수 있는 필통.",
		"Rank D No.044 물총\n어릴 때 많이 하던 물총 놀이.",
		"Rank D No.045 장난감 총\n사람을 향해 쏘지 말자.",
		"Rank D No.046 쓰레받기\n빗자루랑 한 세트.",
		"Rank D No.047 진공청소기\n흡입력 좋은 진공청소기.",
		"Rank D No.048 붓\n먹물이 묻어 있는 붓.",
		"Rank D No.049 여성 모자\n창이 넓은 보라색 모자.",
		"Rank D No.050 넥타이\n머리에 쓸 수도 있다.",
		
		"Rank D No.051 비누\n향긋한 비누.",
		"Rank D No.052 망고\n비타민이 풍부한 저칼로리 과일.",
		"Rank D No.053 망치\n튼튼한 망치.",
		"Rank D No.054 리모컨\nTV를 켤 수 있는 리모컨.",
		"Rank D No.055 안경\n둥근 테의 안경.",
		"Rank D No.056 튜브\n오리 모양 튜브.",
		"Rank D No.057 책상\n안 튼튼해 보이는 책상.",
		"Rank D No.058 수박\n여름엔 역시 수박.",
		"Rank D No.059 수레\n짐을 담아 끌 수 있는 수레.",
		"Rank D No.060 바가지\n긁는 거 아님."
	};

	/// <summary>
	/// Rank C table with 40 entries, No.001 at index 0 through No.040 at index 39. An index outside
	/// 0 to 39 throws IndexOutOfRangeException.
	/// </summary>
	public static readonly string[] rankCInfo =
	{
		"Rank C No.001 막대사탕\n맛없어 보이는 막대사탕.",
		"Rank C No.002 휴대폰\n시계인가.",
		"Rank C No.003 냉장고\n안은 텅 비어있다.",
		"Rank C No.004 마우스\n최신형 블루투스 무선 마우스.",
		"Rank C No.005 모니터\n옛날 모니터.",
		"Rank C No.006 스커트\n누군가의 미니스커트.",
		"Rank C No.007 단검\n쓸데없는 무기.",
		"Rank C No.008 좀비인형\n귀여운 좀비인형.",
		"Rank C No.009 멜론빵\n멜론 맛이 나서 멜론빵이 아니라고 한다.",
		"Rank C No.010 햄버거\n완벽한 밸런스의 음식.",
		
		"Rank C No.011 초밥\n살살 녹는 연어초밥.",
		"Rank C No.012 비닐봉지\n무언가 들어있는 비닐봉지.",
		"Rank C No.013 개밥그릇\n강아지를 위한 밥그릇.",
		"Rank C No.014 명품백\n그 놈의 명품.",
		"Rank C No.015 마스크\n질병 예방 마스크.",
		"Rank C No.016 하이힐\n발이 아파 보이는 하이힐.",
		"Rank C No.017 커피잔\n커피는 역시 믹스커피.",
		"Rank C No.018 텔레비전\n고화질 텔레비전.",
		"Rank C No.019 노트북\n성능 좋은 노트북.",
		"Rank C No.020 보석반지\n사탕 아님.",
		
		"Rank C No.021 보석귀고리\n별로 안 예쁜 귀고리.",
		"Rank C No.022 앞치마\n프릴이 달린 앞치마.",
		"Rank C No.023 손목시계\n시계는 와치.",
		"Rank C No.024 장독대\n장맛이 변하면 집안이 망한다.",
		"Rank C No.025 조각 케익\n달콤한 조각 케익.",
		"Rank C No.026 당근\n싫다.",
		"Rank C No.027 가위\n잘 잘리는 가위.",
		"Rank C No.028 바위\n뜬금없는 바위.",
		"Rank C No.029 보자기\n무언가 들어있는 보자기.",
		"Rank C No.030 호루라기\n캠핑장에서 쓰면 멋있는 것 호롤롤로로.",

		"Rank C No.031 컵라면\n출출할 때 시간 없을 때 최고.",
		"Rank C No.032 참치캔\n반찬 없을 때 최고.",
		"Rank C No.033 팔찌\n예쁜 팔찌.",
		"Rank C No.034 초록빛 반지\n초록빛이 도는 반지.",
		"Rank C No.035 실내화\n집에서 신는 토끼 실내화.",
		"Rank C No.036 잠옷\n숙면에 도움을 주는 잠옷.",
		"Rank C No.037 수저\n금수저가 아니네.",
		"Rank C No.038 조명\n적절한 조명은 집의 분위기를 살려준다.",
		"Rank C No.039 옷걸이\n어깨가 튀어나오지 않도록 잘 만들어진 옷걸이.",
		"Rank C No.040 수건\n개업 기념으로 받은 수건."
	};

	/// <summary>
	/// Rank B table with 25 entries; No.020, for example, is at index 19. Each entry has exactly
	/// one newline, so splitting on it yields the header and then the description.
	/// </summary>
	public static readonly string[] rankBInfo =
	{
		"Rank B No.001 편지\n연애편지일 리가 없어.",
		"Rank B No.002 책\n인생의 진리를 깨닫게 해 주는 책.",
		"Rank B No.003 부채\n아주 시원해보이는 부채.",
		"Rank B No.004 상자\n상자에 무언가 있다.",
		"Rank B No.005 액자\n누군가의 추억이 담긴 액자.",
		"Rank B No.006 미어캣 피규어\n미어캣 모양의 피규어.",
		"Rank B No.007 기린 피규어\n기린 모양의 피규어.",
		"Rank B No.008 사막여우 피규어\n사막여우 모양의 피규어.",
		"Rank B No.009 레서판다 피규어\n레서판다 모양의 피규어.",
		"Rank B No.010 햄스터 피규어\n햄스터 모양의 피규어.",
		
		"Rank B No.011 비키니 상의\n누군가가 잃어버린 비키니 상의.",
		"Rank B No.012 신용카드\n정지된 카드.",
		"Rank B No.013 고양이 인형\n하얀색 고양이 인형.",
		"Rank B No.014 종이배\n누군가가 흘러보낸 종이배.",
		"Rank B No.015 지갑\n개이득.",
		"Rank B No.016 화투\n비삼광은 2점이다.",
		"Rank B No.017 종이비행기\n누군가가 날려보낸 종이비행기.",
		"Rank B No.018 도장\n찍을 때는 신중해야 한다.",
		"Rank B No.019 탁상시계\n시간을 알려주는 탁상시계.",
		"Rank B No.020 USB\n이동식씨의 물건. 뭐가 들어있을까?.",

		"Rank B No.021 만년필\n필기감이 좋은 만년필.",
		"Rank B No.022 깃털\n깃털이 왜 있는 걸까?.",
		"Rank B No.023 선글라스\n눈을 보호하는 안경이다.",
		"Rank B No.024 생닭\n손질 되어있는 생닭.",
		"Rank B No.025 돼지저금통\n아직 배가 비어있는 돼지저금통."
	};

	/// <summary>
	/// Rank A table with 15 entries, No.001 to No.015 at indices 0 to 14.
	/// </summary>
	public static readonly string[] rankAInfo =
	{
		"Rank A No.001 짝퉁인형\n어딘가 어색한 공룡 인형.",
		"Rank A No.002 누군가의 모자\n누군가가 흘리고 간 모자.",
		"Rank A No.003 각시탈\n각시탈이다!!",
		"Rank A No.004 누군가의 왕관\n누군가가 흘리고 간 왕관.",
		"Rank A No.005 식용버섯\n먹을 수 있다고 한다.",
		"Rank A No.006 나비넥타이\n목소리 변조가 가능할 것 같은 나비넥타이.",
		"Rank A No.007 누군가의 고글\n누군가가 흘리고 간 고글.",
		"Rank A No.008 빨간 비키니\n빨간색 비키니.",
		"Rank A No.009 파란 비키니\n파란색 비키니.",
		"Rank A No.010 얼룩말 비키니\n얼룩말 패턴의 비키니.",

		"Rank A No.011 동메달\n좀비 문양 동메달.",
		"Rank A No.012 은메달\n좀비 문양 은메달.",
		"Rank A No.013 금메달\n좀비 문양 금메달.",
		"Rank A No.014 뚫어뻥\n메카 좀비의 뚫어뻥.",
		"Rank A No.015 양머리수건\n찜질방 필수템."
	};

	/// <summary>
	/// Rank S table, the shortest, with 6 entries at indices 0 to 5.
	/// </summary>
	public static readonly string[] rankSInfo =
	{
		"Rank S No.001 금숟가락\n물고 태어났어야 했다.",
		"Rank S No.002 의문의 피규어1\n사람인 것 같은 형태의 피규어1.",
		"Rank S No.003 의문의 피규어2\n사람인 것 같은 형태의 피규어2.",
		"Rank S No.004 브로마이드\n좋은 브로마이드.",
		"Rank S No.005 치킨\n영접.",
		"Rank S No.006 태극기\n대한민국의 국기."
	};

	/// <summary>
	/// Rank H table with 10 entries at indices 0 to 9.
	/// </summary>
	public static readonly string[] rankHInfo =
	{
		"Rank H No.001 목걸이\n색이 바랜 목걸이.",
		"Rank H No.002 분홍 신발\n여자아이의 신발.",
		"Rank H No.003 앨범\n낡은 앨범.",
		"Rank H No.004 끊어진 목걸이\n어느 애완동물의 목걸이.",
		"Rank H No.005 밀짚모자\n누군가 쓰던 밀짚모자.",
		"Rank H No.006 컨트롤러\n추억의 게임 컨트롤러.",
		"Rank H No.007 일기장\n일기가 적혀있다.",
		"Rank H No.008 카메라\n필름이 없는 카메라.",
		"Rank H No.009 인형\n사람 모양의 인형.",
		"Rank H No.010 부러진 곡괭이\n사용하다 부러진 듯 하다."
	};
}
}
