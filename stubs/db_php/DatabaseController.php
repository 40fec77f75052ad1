<?php
// Stand-in for the game server's DatabaseController.php (not the real script): runs the posted query on MySQL and
// prints a result set as the column names joined by '|', then per row a literal \n and its values joined by '|'.
mysqli_report(MYSQLI_REPORT_OFF);
$db = @new mysqli($_POST['dbhost'], $_POST['dbuser'], $_POST['dbpass'], $_POST['dbname']);
if ($db->connect_errno || !($res = $db->query($_POST['query']))) { http_response_code(500); exit; }
if ($res instanceof mysqli_result) {
    echo implode('|', array_column($res->fetch_fields(), 'name'));
    while ($row = $res->fetch_row()) echo '\n', implode('|', $row);
}
