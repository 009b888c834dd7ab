"""Stand-in for Yahoo!'s rating pages (R24), read by EvaSearch.EvaForm.

The stand-in serves GET auctions.yahoo.co.jp/jp/show/rating?userID={id}[&apg={N}] (public, no login;
apg missing = 1) as `rating_page(state_ratings, query userID, apg)`, text/html; charset=utf-8.
State: a list of rating dicts, oldest first, e.g. seed
  {"user": "buyer_b", "rater": "seller01", "kind": "very_good", "seller": False}
user = the rated user, rater = who gave it, kind = very_good|good|normal|bad|very_bad,
seller = True when the user was rated as the seller of that deal.
Each page holds the summary block in rating_summary.html's shape (EvaStat(string)) and then up to
PER_PAGE entries, newest first, one line each:
  <tr class="rating" data-flag="F"><td>KIND</td><td>ROLE</td><td><a href="RATING_URL">RATER</a></td></tr>
F = EvaData.Flag = 2 * KINDS[kind] + (1 if seller else 0). A page past the last has no entries.
"""

PER_PAGE = 50
KINDS = {"bad": 0, "normal": 1, "good": 2, "very_bad": 4, "very_good": 6}
LABELS = {"bad": "悪い", "normal": "どちらでもない", "good": "良い", "very_bad": "非常に悪い", "very_good": "非常に良い"}
URL = "https://auctions.yahoo.co.jp/jp/show/rating?userID=%s"


def rating_page(ratings, user_id, page):
    mine = [r for r in ratings if r["user"] == user_id][::-1]
    good = lambda rs: [r for r in rs if r["kind"] in ("good", "very_good")]
    normal = lambda rs: [r for r in rs if r["kind"] == "normal"]
    bad = lambda rs: [r for r in rs if r["kind"] in ("bad", "very_bad")]
    score = lambda rs: len(good(rs)) - len(bad(rs))
    rate = lambda rs: "%.1f%%" % (100.0 * len(good(rs)) / len(good(rs) + bad(rs))) if good(rs) + bad(rs) else "-"
    sel = [r for r in mine if r["seller"]]
    buy = [r for r in mine if not r["seller"]]
    cell = lambda n, red: '<td><small>%s</small></td>' % ('<font color="#FF0000">%d</font>' % n if red and n else n)
    recent = "".join("<tr><td>%s</td>%s</tr>\n" % (name, "".join(cell(len(f(mine[:n])), name == "悪い") for n in (10, 25, 50, 100, 1000)))
                     for name, f in (("良い", good), ("どちらでもない", normal), ("悪い", bad)))
    total = "".join("<tr><td>%s：%d人（%d件）</td></tr>\n" % (name, len({r["rater"] for r in f(mine)}), len(f(mine)))
                    for name, f in (("良い評価", good), ("どちらでもない", normal), ("悪い評価", bad)))
    rows = "".join('<tr class="rating" data-flag="%d"><td>%s</td><td>%s</td><td><a href="%s">%s</a></td></tr>\n'
                   % (2 * KINDS[r["kind"]] + r["seller"], LABELS[r["kind"]], "出品者として" if r["seller"] else "落札者として",
                      URL % r["rater"], r["rater"]) for r in mine[(page - 1) * PER_PAGE:page * PER_PAGE])
    return ('<!DOCTYPE html>\n<html lang="ja">\n<head>\n<meta charset="utf-8">\n<title>評価 - %s</title>\n</head>\n<body>\n'
            '<!--\nTITLE\n-->\n<table class="summary">\n'
            '<tr><td>総合評価</td><td align="center"><font size="5">%d</font></td></tr>\n'
            '<tr><td>出品者としての評価</td><td align="center">%d</td></tr>\n'
            '<tr><td>落札者としての評価</td><td align="center">%d</td></tr>\n'
            '<tr><td>良い評価の割合</td><td align="center">%s</td></tr>\n'
            '<tr><td>出品者として</td><td align="center">%s</td></tr>\n'
            '<tr><td>落札者として</td><td align="center">%s</td></tr>\n</table>\n'
            '<b><small>直近の評価の内訳</small></b>\n<table class="recent">\n%s</table>\n'
            '<b>総合評価の内訳</b>\n<table class="total">\n%s</table>\n<!--\nTITLE\n-->\n'
            '<table class="list">\n%s</table>\n</body>\n</html>\n'
            % (user_id, score(mine), score(sel), score(buy), rate(mine), rate(sel), rate(buy), recent, total, rows))
